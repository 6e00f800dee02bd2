using System;

namespace Devart.Diagram
{
  // Writes the text into the model's Text property.
  public class SetTextCommandHandler : CommandHandler
  {
    public SetTextCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(SetTextCommand) }; }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      var p = Controller.Model == null ? null : Controller.Model.GetType().GetProperty("Text");
      e.IsSupported = p != null && p.CanWrite;
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      Controller.Model.GetType().GetProperty("Text").SetValue(Controller.Model, ((SetTextCommand)e.Command).Text, null);
    }
  }
}
