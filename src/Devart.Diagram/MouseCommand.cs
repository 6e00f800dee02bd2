using System.Windows.Forms;

namespace Devart.Diagram
{
  /// <summary>
  /// EventArgs is null for Enter and Leave, which carry no mouse data.
  /// </summary>
  public abstract class MouseCommand : HandlableCommand
  {
    protected MouseCommand(MouseEventArgs eventArgs) { EventArgs = eventArgs; }
    public MouseEventArgs EventArgs { get; }
  }

  public class MouseDoubleClickCommand : MouseCommand { public MouseDoubleClickCommand(MouseEventArgs e) : base(e) { } }
  public class MouseUpCommand : MouseCommand { public MouseUpCommand(MouseEventArgs e) : base(e) { } }
  public class MouseEnterCommand : MouseCommand { public MouseEnterCommand() : base(null) { } }
  public class MouseLeaveCommand : MouseCommand { public MouseLeaveCommand() : base(null) { } }
}
