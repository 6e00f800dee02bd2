using System.Windows.Forms;

namespace Devart.Diagram
{
  public class KeyDownCommand : HandlableCommand
  {
    public KeyDownCommand(KeyEventArgs eventArgs) { EventArgs = eventArgs; }
    public KeyEventArgs EventArgs { get; }
  }

  public class KeyPressCommand : HandlableCommand
  {
    public KeyPressCommand(KeyPressEventArgs eventArgs) { EventArgs = eventArgs; }
    public KeyPressEventArgs EventArgs { get; }
  }
}
