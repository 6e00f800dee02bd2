using System.Drawing;
using System.Drawing.Drawing2D;

namespace Devart.Diagram
{
  // A box filled with a colour or a two-colour gradient, with an optional (rounded) border.
  public class PanelShape : Shape
  {
    public PanelShape(ViewService viewService, Controller controller) : base(viewService, controller)
    {
      Color = Color.White;
    }

    public Color Color { get; set; }
    public Color GradientColor1 { get; set; } = Color.Empty;
    public Color GradientColor2 { get; set; } = Color.Empty;
    public float GradientAngle { get; set; }
    public Pen Pen { get; set; }
    public Pen BorderBackPen { get; set; }
    public Dimension RoundRadius { get; set; }

    /// <summary>
    /// RoundRadius is converted through the shape's MeasureConverter before the path is built.
    /// </summary>
    protected GraphicsPath CreatePath(RectangleF r)
    {
      return DrawHelper.RoundRect(r, RoundRadius.ToFloat(MeasureConverter));
    }

    protected override void DrawShape(GdiCanvas canvas, RectangleF r)
    {
      // An empty rectangle is skipped, since LinearGradientBrush rejects a zero width or height.
      if (r.Width <= 0 || r.Height <= 0) return;
      Graphics g = canvas.UsedGraphics;
      using (GraphicsPath path = CreatePath(r))
      {
        // The gradient is used only when both colours are set and not both fully transparent.
        // Otherwise the solid Color fills, unless its alpha is 0.
        if (!GradientColor1.IsEmpty && !GradientColor2.IsEmpty && GradientColor1.A + GradientColor2.A > 0)
        {
          using (var b = new LinearGradientBrush(r, GradientColor1, GradientColor2, GradientAngle))
            g.FillPath(b, path);
        }
        else if (Color.A > 0)
          g.FillPath(ViewService.Palette.GetBrush(Color), path);
        // The back pen is drawn before Pen, so Pen lies on top of it.
        if (BorderBackPen != null) g.DrawPath(BorderBackPen, path);
        // A fully transparent Pen is skipped.
        if (Pen != null && Pen.Color.A > 0) g.DrawPath(Pen, path);
      }
    }
  }
}
