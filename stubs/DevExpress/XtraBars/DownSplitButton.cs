// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // A split button that can be shown pressed, for drop-down buttons that keep a down state.
  internal sealed class DownSplitButton : ToolStripSplitButton
  {
    bool down;

    public bool Down
    {
      get { return down; }
      set
      {
        if (down == value)
          return;
        down = value;
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (down)
      {
        Rectangle bounds = ButtonBounds;
        using (Brush brush = new SolidBrush(ProfessionalColors.ButtonCheckedGradientMiddle))
          e.Graphics.FillRectangle(brush, bounds);
        e.Graphics.DrawRectangle(SystemPens.Highlight, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
      }
      base.OnPaint(e);
    }
  }
}
