using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Devart.Diagram
{
  [Serializable]
  public struct SizeD
  {
    public SizeD(Dimension width, Dimension height) { Width = width; Height = height; }
    public SizeD(double width, double height) : this(new Dimension(width), new Dimension(height)) { }
    public SizeD(double width, double height, MeasurementUnit unit) : this(new Dimension(width, unit), new Dimension(height, unit)) { }

    public static readonly SizeD Empty = new SizeD();

    public Dimension Width { get; set; }
    public Dimension Height { get; set; }
    [XmlIgnore]
    public bool IsEmpty { get { return Width.IsEmpty && Height.IsEmpty; } }

    public SizeF ToSizeF(MeasureConverter converter) { return new SizeF(Width.ToFloat(converter), Height.ToFloat(converter)); }
    public static SizeD FromSizeF(SizeF s) { return new SizeD(s.Width, s.Height, MeasurementUnits.PixelUnit); }

    public static SizeD operator +(SizeD a, SizeD b) { return new SizeD(a.Width + b.Width, a.Height + b.Height); }
    public static SizeD operator -(SizeD a, SizeD b) { return new SizeD(a.Width - b.Width, a.Height - b.Height); }
    public static bool operator ==(SizeD a, SizeD b) { return a.Width == b.Width && a.Height == b.Height; }
    public static bool operator !=(SizeD a, SizeD b) { return !(a == b); }
    public override bool Equals(object obj) { return obj is SizeD && this == (SizeD)obj; }
    public override int GetHashCode() { return Width.GetHashCode() ^ Height.GetHashCode(); }
    public override string ToString() { return "{" + Width + ", " + Height + "}"; }
  }
}
