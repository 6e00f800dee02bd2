using System.Drawing;
using System.Drawing.Drawing2D;

namespace Devart.Diagram
{
  // A figure drawn at a link end (arrow, diamond...). CreateDecoration gives it in local
  // coordinates with the tip at the origin pointing along +x; it is then rotated by the link
  // end's angle (degrees) and moved to the end point.
  public abstract class PathDecoration
  {
    protected PathDecoration(ViewService viewService)
    {
      ViewService = viewService;
      Size = new SizeD(10, 10, MeasurementUnits.PixelUnit);
      Pen = new Pen(Color.Black, 1f);
      SmoothingMode = SmoothingMode.Default;
    }

    public ViewService ViewService { get; }
    protected MeasureConverter MeasureConverter { get { return ViewService != null ? ViewService.MeasureConverter : MeasureConverter.Default; } }
    public SizeD Size { get; set; }
    public Pen Pen { get; set; }
    public Brush Brush { get; set; }
    public SmoothingMode SmoothingMode { get; set; }

    protected abstract GraphicsPath CreateDecoration();

    protected Matrix GetTransformMatrix(PointF point, float angle)
    {
      var m = new Matrix();
      m.Translate(point.X, point.Y);
      m.Rotate(angle);
      return m;
    }

    public virtual PointF[] GetBoundaryPoints(PointF point, float angle)
    {
      using (var path = CreateDecoration())
      using (var m = GetTransformMatrix(point, angle))
      {
        path.Transform(m);
        return path.PointCount > 0 ? path.PathPoints : new PointF[0];
      }
    }

    public virtual void DrawAtPoint(GdiCanvas canvas, PointF point, float angle)
    {
      var g = canvas.UsedGraphics;
      var old = g.SmoothingMode;
      g.SmoothingMode = SmoothingMode;
      try
      {
        using (var path = CreateDecoration())
        using (var m = GetTransformMatrix(point, angle))
        {
          path.Transform(m);
          if (Brush != null) g.FillPath(Brush, path);
          if (Pen != null) g.DrawPath(Pen, path);
        }
      }
      finally { g.SmoothingMode = old; }
    }
  }
}
