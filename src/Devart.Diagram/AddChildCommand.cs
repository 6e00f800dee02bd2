namespace Devart.Diagram
{
  public class AddChildCommand : Command
  {
    /// <summary>
    /// Index -1 is used when no position is given.
    /// </summary>
    public AddChildCommand(IModel child) : this(child, -1) { }
    public AddChildCommand(IModel child, int index) { Child = child; Index = index; }
    public IModel Child { get; }
    public int Index { get; }
  }
}
