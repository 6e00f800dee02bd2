// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.ComponentModel;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
  // A docked or floating area that hosts contents.
  [ToolboxItem(false)]
  public class Window : Panel
  {
    internal Window(DockingManager manager)
    {
      DockingManager = manager;
    }

    public DockingManager DockingManager { get; private set; }
    public State State { get; internal set; }
  }
}
