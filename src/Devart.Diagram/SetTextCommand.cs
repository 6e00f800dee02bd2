namespace Devart.Diagram
{
  public class SetTextCommand : Command
  {
    public SetTextCommand(string text) { Text = text; }
    public string Text { get; }
  }
}
