namespace Devart.Diagram
{
  // The side of a shape a port (or a link end) faces.
  public enum PortAlignStyle
  {
    Left,
    Top,
    Right,
    Bottom
  }
}
