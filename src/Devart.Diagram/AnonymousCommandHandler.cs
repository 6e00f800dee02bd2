using System;

namespace Devart.Diagram
{
  // A handler whose work is done by event subscribers; the action types are the actions that the
  // handled commands stand for (they are registered on the controller's action list).
  public class AnonymousCommandHandler : CommandHandler
  {
    private readonly Type[] commands;

    public AnonymousCommandHandler(Controller controller, ControllerService controllerService, Type commandType)
      : this(controller, controllerService, new[] { commandType }, null) { }

    public AnonymousCommandHandler(Controller controller, ControllerService controllerService, Type[] initialTypes, Type[] activationTypes)
      : base(controller, controllerService)
    {
      // A null list means no supported commands, never a null array.
      commands = initialTypes ?? Type.EmptyTypes;
      // Activation types reach the controller's action list only when a controller is given, and
      // duplicates are skipped there.
      if (activationTypes != null && controller != null) controller.RegisterAdditionalActions(activationTypes);
    }

    public AnonymousCommandHandler(Controller controller, ControllerService controllerService, Type[] commands, Type[] actions, CommandExecuteEventHandler execute)
      : this(controller, controllerService, commands, actions)
    {
      CommandExecute += execute;
    }

    public event CommandExecuteEventHandler CommandExecute;
    public event CommandValidateEventHandler CommandValidate;

    public override Type[] SupportedCommands() { return commands; }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      // With no validate subscriber the command keeps its default supported state.
      CommandValidate?.Invoke(this, e);
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      // With no execute subscriber the command reports failure instead of the default true result.
      if (CommandExecute != null) CommandExecute(this, e); else e.Result = false;
    }
  }
}
