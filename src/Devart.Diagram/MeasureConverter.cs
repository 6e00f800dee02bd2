namespace Devart.Diagram
{
  // Turns dimensions into drawing units (pixels at 100% zoom); zoom is applied by the canvas transform.
  public class MeasureConverter
  {
    public static readonly MeasureConverter Default = new MeasureConverter();

    public float Dpi { get; set; } = 96f;

    public float ToPixels(Dimension d)
    {
      return d.Unit.Convert(d.Value, MeasurementUnits.PixelUnit) * Dpi / 96f;
    }

    public Dimension FromPixels(float pixels)
    {
      return new Dimension(pixels * 96f / Dpi, MeasurementUnits.PixelUnit);
    }
  }
}
