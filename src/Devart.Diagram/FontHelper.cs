using System.Drawing;

namespace Devart.Diagram
{
  public class FontHelper
  {
    private static readonly Bitmap measureBitmap = new Bitmap(1, 1);

    public SizeD MeasureString(string text, Font font, StringFormat format)
    {
      using (var g = Graphics.FromImage(measureBitmap))
        return SizeD.FromSizeF(g.MeasureString(text ?? "", font, new PointF(0, 0), format));
    }

    public SizeD MeasureString(string text, Font font, Dimension maxWidth, StringFormat format)
    {
      using (var g = Graphics.FromImage(measureBitmap))
        return SizeD.FromSizeF(g.MeasureString(text ?? "", font, (int)MeasureConverter.Default.ToPixels(maxWidth), format));
    }
  }
}
