using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Devart.Diagram
{
  [Serializable]
  public struct PointD
  {
    public PointD(Dimension x, Dimension y) { X = x; Y = y; }
    public PointD(double x, double y) : this(new Dimension(x), new Dimension(y)) { }
    public PointD(double x, double y, MeasurementUnit unit) : this(new Dimension(x, unit), new Dimension(y, unit)) { }

    /// <summary>
    /// The default struct value.
    /// </summary>
    public static readonly PointD Empty = new PointD();

    public Dimension X { get; set; }
    public Dimension Y { get; set; }
    [XmlIgnore]
    public float XValue { get { return X.Value; } }
    [XmlIgnore]
    public float YValue { get { return Y.Value; } }
    [XmlIgnore]
    public bool IsEmpty { get { return X.IsEmpty && Y.IsEmpty; } }

    public PointF ToPointF(MeasureConverter converter) { return new PointF(X.ToFloat(converter), Y.ToFloat(converter)); }
    /// <summary>
    /// Always tagged as pixels, whatever the diagram's unit.
    /// </summary>
    public static PointD FromPointF(PointF p) { return new PointD(p.X, p.Y, MeasurementUnits.PixelUnit); }
    // A drawing-space point (pixels at 100% zoom, as mouse events carry) taken as a diagram point.
    public static implicit operator PointD(PointF p) { return FromPointF(p); }

    /// <summary>
    /// Arithmetic and equality are delegated to Dimension for each axis.
    /// </summary>
    public static PointD operator +(PointD a, PointD b) { return new PointD(a.X + b.X, a.Y + b.Y); }
    public static PointD operator -(PointD a, PointD b) { return new PointD(a.X - b.X, a.Y - b.Y); }
    public static PointD operator +(PointD a, SizeD b) { return new PointD(a.X + b.Width, a.Y + b.Height); }
    public static bool operator ==(PointD a, PointD b) { return a.X == b.X && a.Y == b.Y; }
    public static bool operator !=(PointD a, PointD b) { return !(a == b); }
    public override bool Equals(object obj) { return obj is PointD && this == (PointD)obj; }
    /// <summary>
    /// Equal points hash alike. (1,2) and (2,1) also collide.
    /// </summary>
    public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
    public override string ToString() { return "{" + X + ", " + Y + "}"; }
  }
}
