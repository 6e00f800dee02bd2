/*
 * Tree control that can suspend redraw across nested updates and skips most of the automatic
 * scaling. BeginUpdate and EndUpdate count nested calls: redraw is turned off on the first call
 * and turned back on, with a repaint, only when the count returns to zero. Extra EndUpdate calls
 * are ignored.
 */
using System;
using Crownwood.DotNetMagic.Controls;
using Devart.Common;

namespace Devart.Shell.Controls
{
  public class CustomTreeView : TreeControl
  {
    private const int WM_SETREDRAW = 0x000B;
    private bool scaling = false;
    private int updateCount = 0;

    public CustomTreeView()
    {
      InitializeComponent();
    }

    public void BeginUpdate()
    {
      if (this.updateCount == 0)
        UnsafeNativeMethods.SendMessage(this.Handle, WM_SETREDRAW, 0, 0);
      this.updateCount++;
    }

    public void EndUpdate()
    {
      if (this.updateCount <= 0)
        return;
      this.updateCount--;
      if (this.updateCount == 0)
      {
        UnsafeNativeMethods.SendMessage(this.Handle, WM_SETREDRAW, 1, 0);
        Refresh();
      }
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      if (scaling)
        throw new NotSupportedException();
    }

    /// <summary>
    /// While scaling, the first bounds change is applied and then throws; catching the exception
    /// here skips the rest of the base scaling.
    /// </summary>
    protected override void ScaleCore(float dx, float dy)
    {
      this.scaling = true;
      try
      {
        base.ScaleCore(dx, dy);
      }
      catch (NotSupportedException)
      {
      }
      finally
      {
        this.scaling = false;
      }
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      AutoEdit = false;
      AllowDrop = false;
      IgnoreEnsureDisplayedH = true;
      ForeColor = System.Drawing.SystemColors.WindowText;
      ImageIndex = -1;
      LabelEdit = false;
      Name = "CustomTreeView";
      SelectedImageIndex = -1;
      ResumeLayout(false);
    }
  }
}
