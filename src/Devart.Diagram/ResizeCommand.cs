namespace Devart.Diagram
{
  public class ResizeCommand : Command
  {
    /// <summary>
    /// The size-only constructor leaves Location at its default; check HasLocation before using it.
    /// </summary>
    public ResizeCommand(Controller controller, SizeD size) { Controller = controller; Size = size; }
    public ResizeCommand(Controller controller, PointD location, SizeD size) : this(controller, size) { Location = location; HasLocation = true; }
    public Controller Controller { get; }
    public SizeD Size { get; }
    public PointD Location { get; }
    public bool HasLocation { get; }
  }
}
