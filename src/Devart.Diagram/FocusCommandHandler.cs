using System;

namespace Devart.Diagram
{
  public class FocusCommandHandler : CommandHandler
  {
    public FocusCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(FocusCommand) }; }

    public override void DisplayResponse(Command command) { Controller.SetState(ControllerState.Highlighted, true); }
    public override void EraseResponse(Command command) { Controller.SetState(ControllerState.Highlighted, false); }
  }
}
