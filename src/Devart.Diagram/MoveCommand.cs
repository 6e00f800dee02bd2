namespace Devart.Diagram
{
  public class MoveCommand : Command
  {
    /// <summary>
    /// The value MoveCommandHandler stores as the model's Location.
    /// </summary>
    public MoveCommand(PointD location) { Location = location; }
    public PointD Location { get; }
  }
}
