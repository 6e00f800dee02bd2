using System.Drawing;
using System.Drawing.Drawing2D;

namespace Devart.Diagram
{
  // The selection frame of a rounded shape: a rounded highlight outline just outside the shape
  // (filled with Color, transparent by default).
  public class RoundRectFocusResponse : PanelShape
  {
    public RoundRectFocusResponse(ViewService viewService, Controller controller) : base(viewService, controller)
    {
      RoundRadius = new Dimension(9);
    }

    public override RectangleF SelectBounds
    {
      get { var r = Controller.Shape.SelectBounds; r.Inflate(3, 3); return r; }
    }

    protected override void DrawShape(GdiCanvas canvas, RectangleF bounds)
    {
      var r = SelectBounds;
      using (var path = CreatePath(r))
      using (var pen = new Pen(SystemColors.Highlight, 2f / canvas.Scale) { DashStyle = Controller.IsFocused ? DashStyle.Solid : DashStyle.Dot })
      {
        if (Color.A > 0) canvas.UsedGraphics.FillPath(ViewService.Palette.GetBrush(Color), path);
        canvas.UsedGraphics.DrawPath(pen, path);
      }
    }
  }
}
