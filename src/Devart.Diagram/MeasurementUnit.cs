namespace Devart.Diagram
{
  /// <summary>
  /// A unit defined by how many of it make one inch.
  /// </summary>
  public sealed class MeasurementUnit
  {
    public MeasurementUnit(string name, float unitsPerInch)
    {
      Name = name;
      UnitsPerInch = unitsPerInch;
    }

    public string Name { get; }
    public float UnitsPerInch { get; }

    /// <summary>
    /// A null or identical target returns the value unchanged. For example, 96 px to hundredths of
    /// an inch: 96 * 100 / 96 = 100.
    /// </summary>
    public float Convert(float value, MeasurementUnit target)
    {
      return target == null || target == this ? value : value * target.UnitsPerInch / UnitsPerInch;
    }

    public override string ToString() { return Name; }
  }
}
