namespace Devart.Diagram
{
  public class SelectCommand : StateCommand
  {
    /// <summary>
    /// Selects by default; pass false to deselect.
    /// </summary>
    public SelectCommand() : this(true) { }
    public SelectCommand(bool select) : base(select) { }
  }
}
