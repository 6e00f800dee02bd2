using System;

namespace Devart.Diagram
{
  /// <summary>
  /// Stores the location as given, with no snapping or clamping; callers snap first.
  /// </summary>
  public class MoveCommandHandler : CommandHandler
  {
    public MoveCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(MoveCommand) }; }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      Controller.Model.Location = ((MoveCommand)e.Command).Location;
    }
  }
}
