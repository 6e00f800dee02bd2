using System.Drawing;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // A light caption laid over a corner of the diagram view; it lets clicks through to the diagram.
  public class DiagramWatermark : Control
  {
    public DiagramWatermark()
    {
      SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.Selectable, false);
      BackColor = Color.Transparent;
      ForeColor = Color.FromArgb(140, Color.Gray);
      Font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
      Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      TabStop = false;
    }

    protected override void OnTextChanged(System.EventArgs e)
    {
      base.OnTextChanged(e);
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      using (var brush = new SolidBrush(ForeColor))
      using (var format = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Far })
        e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
    }

    protected override void WndProc(ref Message m)
    {
      const int WM_NCHITTEST = 0x84, HTTRANSPARENT = -1;
      if (m.Msg == WM_NCHITTEST) { m.Result = (System.IntPtr)HTTRANSPARENT; return; }
      base.WndProc(ref m);
    }
  }
}
