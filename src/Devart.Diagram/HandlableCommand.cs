namespace Devart.Diagram
{
  // A command from user input (mouse, keys) that a handler marks Handled to stop further processing.
  public abstract class HandlableCommand : Command
  {
  }
}
