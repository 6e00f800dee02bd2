namespace Devart.Diagram
{
  // A command that switches a controller state on or off (selection, focus).
  public abstract class StateCommand : Command
  {
    protected StateCommand(bool on) { On = on; }
    public bool On { get; }
  }
}
