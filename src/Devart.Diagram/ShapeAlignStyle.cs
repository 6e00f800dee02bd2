namespace Devart.Diagram
{
  public enum ShapeAlignStyle
  {
    None,
    Top,
    Bottom,
    Left,
    Right,
    Fill
  }
}
