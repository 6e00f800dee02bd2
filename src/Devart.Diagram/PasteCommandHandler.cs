using System;
using System.Linq;

namespace Devart.Diagram
{
  // Asks a controller to take pasted view models.
  public class PasteCommand : Command
  {
    public PasteCommand(IModel[] models) { Models = models ?? new IModel[0]; }
    public IModel[] Models { get; }
  }

  // Adds pasted models (not yet placed anywhere) to the controller's model, shifted by 20 pixels
  // from where they were copied, and selects them.
  public class PasteCommandHandler : CommandHandler
  {
    public PasteCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(PasteCommand) }; }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      e.IsSupported = Controller.Model != null && ((PasteCommand)e.Command).Models.Any(m => m.Parent == null);
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      var models = ((PasteCommand)e.Command).Models.Where(m => m.Parent == null).ToArray();
      var shift = new SizeD(20, 20, MeasurementUnits.PixelUnit);
      foreach (var m in models)
      {
        if (!(m is ILinkModel)) m.Location = m.Location + shift;
        Controller.Model.AddChild(m);
      }
      ControllerService.SelectionService.ModelSelections = models;
      e.Result = models.Length > 0;
    }
  }
}
