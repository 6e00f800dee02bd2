namespace Devart.Diagram
{
  public class FocusCommand : StateCommand
  {
    public FocusCommand() : this(true) { }
    public FocusCommand(bool focus) : base(focus) { }
  }
}
