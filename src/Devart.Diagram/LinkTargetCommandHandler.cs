using System;
using System.Linq;

namespace Devart.Diagram
{
  // Lets a controller take link ends, but only of the given link model types.
  public class LinkTargetCommandHandler : CommandHandler
  {
    /// <summary>
    /// Never null; it is empty when null is passed, so that only link-less commands are accepted.
    /// </summary>
    private readonly Type[] linkTypes;

    public LinkTargetCommandHandler(Controller controller, ControllerService controllerService, Type[] linkTypes) : base(controller, controllerService)
    {
      this.linkTypes = linkTypes ?? Type.EmptyTypes;
    }

    public Type[] LinkTypes { get { return linkTypes; } }

    public override Type[] SupportedCommands() { return new[] { typeof(LinkCommand) }; }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      var link = ((LinkCommand)e.Command).Link;
      // A command with no link is accepted whatever the types; one with a link must match one of
      // the types. Either way the model must be ILinkableModel.
      e.IsSupported = Controller.Model is ILinkableModel && (link == null || linkTypes.Any(t => t.IsInstanceOfType(link)));
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e) { e.Result = true; }
  }
}
