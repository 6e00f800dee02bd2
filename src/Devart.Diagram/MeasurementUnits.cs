namespace Devart.Diagram
{
  public static class MeasurementUnits
  {
    public static readonly MeasurementUnit PixelUnit = new MeasurementUnit("px", 96f);
    public static readonly MeasurementUnit HundredthOfInchUnit = new MeasurementUnit("1/100 in", 100f);
    public static readonly MeasurementUnit MillimeterUnit = new MeasurementUnit("mm", 25.4f);
    /// <summary>
    /// A mutable static shared by every diagram in the process.
    /// </summary>
    public static MeasurementUnit DefaultUnit = PixelUnit;
  }
}
