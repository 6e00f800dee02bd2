using System;

namespace Devart.Diagram
{
  // Removes the controller's model from its parent model; the controller tree follows.
  public class DeleteCommandHandler : CommandHandler
  {
    public DeleteCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(DeleteCommand) }; }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      e.IsSupported = Controller.Model != null && Controller.Model.Parent != null;
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      Controller.Model.Parent.RemoveChild(Controller.Model);
    }
  }
}
