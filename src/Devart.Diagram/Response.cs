namespace Devart.Diagram
{
  // The feedback shapes a controller may show over the diagram.
  public enum Response
  {
    Select,
    Focus,
    Highlight
  }
}
