using System.Drawing;

namespace Devart.Diagram
{
  // The drawing surface handed to shapes: a GDI+ Graphics already transformed for scroll and zoom.
  public class GdiCanvas
  {
    public GdiCanvas(Graphics graphics, MeasureConverter converter, float scale)
    {
      UsedGraphics = graphics;
      MeasureConverter = converter;
      Scale = scale;
    }

    public Graphics UsedGraphics { get; }
    public MeasureConverter MeasureConverter { get; }
    public float Scale { get; }
    public bool IsPrinting { get; set; }
  }
}
