namespace Devart.Diagram
{
  // Link routing settings: with PreserveRouteMode off, a link drops its bends when an end moves.
  public class Router
  {
    public bool PreserveRouteMode { get; set; }
  }
}
