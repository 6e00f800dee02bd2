using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
  // "Please wait" indicator: a turning circle, running while the control is shown, and its Text beside it.
  public class WaitControl : Control
  {
    private readonly LoadingCircle circle = new LoadingCircle();

    public WaitControl()
    {
      SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
      circle.StylePreset = LoadingCircle.StylePresets.MacOSX;
      circle.Size = new Size(27, 27);
      circle.Location = new Point(0, 0);
      Controls.Add(circle);
      Size = new Size(260, 40);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      // The circle turns only while this control is shown.
      circle.Active = Visible;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      // Synced again once the handle exists, so the circle's state matches Visible at that point
      // too.
      circle.Active = Visible;
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      Invalidate();
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);
      // Centred vertically, but never above the top when the control is shorter than the circle.
      circle.Top = Math.Max(0, (Height - circle.Height) / 2);
      circle.BackColor = BackColor;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // The text starts 8 pixels right of the circle, and its width never goes negative. At 260
      // wide with a 27 circle, that gives x 35 and width 225.
      Rectangle text = new Rectangle(circle.Right + 8, 0, Math.Max(0, Width - circle.Right - 8), Height);
      TextRenderer.DrawText(e.Graphics, Text, Font, text, ForeColor,
        TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
    }
  }
}
