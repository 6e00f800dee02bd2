using System.Drawing;
using System.Drawing.Drawing2D;

namespace Devart.Diagram
{
  // A panel whose border is drawn dashed (with the Pen's colour and width).
  public class DashedBorderPanelShape : PanelShape
  {
    public DashedBorderPanelShape(ViewService viewService, Controller controller) : base(viewService, controller) { }

    public DashStyle DashStyle { get; set; } = DashStyle.Dash;

    protected override void DrawShape(GdiCanvas canvas, RectangleF r)
    {
      var pen = Pen;
      // A missing or fully transparent pen draws unchanged, without a clone.
      if (pen == null || pen.Color.A == 0) { base.DrawShape(canvas, r); return; }
      using (var dashed = (Pen)pen.Clone())
      {
        dashed.DashStyle = DashStyle;
        // The dashed clone stands in only for the base draw. The original pen is restored even if
        // drawing throws, before the clone is disposed.
        Pen = dashed;
        try { base.DrawShape(canvas, r); }
        finally { Pen = pen; }
      }
    }
  }
}
