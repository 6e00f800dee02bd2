namespace Devart.Diagram
{
  // Bounds: a rubber band selects the shape when it covers SelectionThreshold of its bounds.
  public enum ShapeSelectionMode
  {
    Point,
    Bounds
  }
}
