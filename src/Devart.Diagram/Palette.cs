using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Devart.Diagram
{
  // Caches pens and brushes by colour and width so shapes don't create GDI objects per paint.
  public class Palette
  {
    /// <summary>
    /// Keyed by ARGB value, width and alignment, so each combination is made only once.
    /// </summary>
    private readonly Dictionary<string, Pen> pens = new Dictionary<string, Pen>();
    private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

    /// <summary>
    /// The returned objects are shared by all callers, so callers must not dispose or modify them.
    /// </summary>
    private Pen GetPen(Color color, float width, PenAlignment alignment)
    {
      string key = color.ToArgb() + "/" + width + "/" + alignment;
      Pen pen;
      if (!pens.TryGetValue(key, out pen))
        pens[key] = pen = new Pen(color, width) { Alignment = alignment };
      return pen;
    }

    public Pen GetInsetPenPx(Color color, float width) { return GetPen(color, width, PenAlignment.Inset); }
    public Pen GetCenterPenPx(Color color, float width) { return GetPen(color, width, PenAlignment.Center); }

    public Brush GetBrush(Color color)
    {
      SolidBrush b;
      if (!brushes.TryGetValue(color, out b)) brushes[color] = b = new SolidBrush(color);
      return b;
    }
  }
}
