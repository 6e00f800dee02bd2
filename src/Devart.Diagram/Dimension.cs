using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Devart.Diagram
{
  [Serializable]
  public struct Dimension : IComparable<Dimension>
  {
    private float value;
    private MeasurementUnit unit;

    public Dimension(float value) : this(value, null) { }
    public Dimension(double value) : this((float)value, null) { }
    public Dimension(double value, MeasurementUnit unit)
    {
      this.value = (float)value;
      this.unit = unit;
    }

    public static readonly Dimension Empty = new Dimension(0f);

    public float Value { get { return value; } set { this.value = value; } }
    [XmlIgnore]
    public MeasurementUnit Unit { get { return unit ?? MeasurementUnits.DefaultUnit; } set { unit = value; } }
    public string UnitName
    {
      get { return Unit.Name; }
      set { unit = value == MeasurementUnits.HundredthOfInchUnit.Name ? MeasurementUnits.HundredthOfInchUnit : value == MeasurementUnits.MillimeterUnit.Name ? MeasurementUnits.MillimeterUnit : MeasurementUnits.PixelUnit; }
    }

    [XmlIgnore]
    public bool IsEmpty { get { return value == 0f; } }

    public Dimension ConvertToUnit(MeasurementUnit target)
    {
      return new Dimension(Unit.Convert(value, target), target);
    }

    public float ToFloat(MeasureConverter converter)
    {
      return (converter ?? MeasureConverter.Default).ToPixels(this);
    }

    public static Dimension Max(Dimension a, Dimension b) { return a >= b ? a : b; }
    public static Dimension Min(Dimension a, Dimension b) { return a <= b ? a : b; }

    private float In(Dimension other) { return other.Unit.Convert(other.value, Unit); }

    public static Dimension operator +(Dimension a, Dimension b) { return new Dimension(a.value + a.In(b), a.unit); }
    public static Dimension operator -(Dimension a, Dimension b) { return new Dimension(a.value - a.In(b), a.unit); }
    public static Dimension operator -(Dimension a) { return new Dimension(-a.value, a.unit); }
    public static Dimension operator *(Dimension a, float k) { return new Dimension(a.value * k, a.unit); }
    public static Dimension operator *(float k, Dimension a) { return new Dimension(a.value * k, a.unit); }
    public static Dimension operator /(Dimension a, float k) { return new Dimension(a.value / k, a.unit); }
    public static float operator /(Dimension a, Dimension b) { return a.value / a.In(b); }
    public static bool operator ==(Dimension a, Dimension b) { return Math.Abs(a.value - a.In(b)) < 0.0001f; }
    public static bool operator !=(Dimension a, Dimension b) { return !(a == b); }
    public static bool operator <(Dimension a, Dimension b) { return a.value < a.In(b) && a != b; }
    public static bool operator >(Dimension a, Dimension b) { return a.value > a.In(b) && a != b; }
    public static bool operator <=(Dimension a, Dimension b) { return !(a > b); }
    public static bool operator >=(Dimension a, Dimension b) { return !(a < b); }

    public int CompareTo(Dimension other) { return this < other ? -1 : this > other ? 1 : 0; }
    public override bool Equals(object obj) { return obj is Dimension && this == (Dimension)obj; }
    public override int GetHashCode() { return ConvertToUnit(MeasurementUnits.PixelUnit).value.GetHashCode(); }
    public override string ToString() { return value.ToString(CultureInfo.InvariantCulture) + " " + Unit; }
  }
}
