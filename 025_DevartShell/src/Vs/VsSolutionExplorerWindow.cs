/*
 * Solution Explorer tool window whose hosted control is a VsHierarchyWindow created in the
 * constructor, so IsControlCreated always reports true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Vs
{
  internal class VsSolutionExplorerWindow : VsToolWindow
  {
    public VsSolutionExplorerWindow(IVsServiceProvider serviceProvider, Guid id, string caption, Image icon)
      : base(serviceProvider, Guid.Empty, id, caption, icon)
    {
      hierWindow = new Devart.Shell.Vs.VsHierarchyWindow(serviceProvider);
    }

    public override Control HostedControl
    {
      get { return hierWindow; }
    }

    public override bool IsControlCreated
    {
      get { return true; }
    }

    private VsHierarchyWindow hierWindow;
  }
}
