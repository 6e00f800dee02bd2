using System;
using System.Linq;

namespace Devart.Diagram
{
  // Carries out some command types for one controller. Execute raises the execute step,
  // IsCommandSupported the validate step; state commands switch the response on or off.
  public abstract class CommandHandler
  {
    protected CommandHandler(Controller controller, ControllerService controllerService)
    {
      Controller = controller;
      ControllerService = controllerService;
    }

    public Controller Controller { get; }
    public ControllerService ControllerService { get; }
    public virtual bool IsRequired { get { return false; } }

    public abstract Type[] SupportedCommands();

    public bool Supports(Type commandType)
    {
      return SupportedCommands().Any(t => t.IsAssignableFrom(commandType));
    }

    public virtual bool IsCommandSupported(Command command)
    {
      var e = new CommandValidateEventArgs(command);
      OnCommandValidate(this, e);
      return e.IsSupported && !command.Denied;
    }

    public virtual bool Execute(Command command)
    {
      var state = command as StateCommand;
      if (state != null)
      {
        if (state.On) DisplayResponse(command); else EraseResponse(command);
      }
      var e = new CommandExecuteEventArgs(command);
      OnCommandExecuted(this, e);
      return e.Result;
    }

    protected virtual void OnCommandValidate(object sender, CommandValidateEventArgs e) { }
    protected virtual void OnCommandExecuted(object sender, CommandExecuteEventArgs e) { }

    public virtual void DisplayResponse(Command command) { }
    public virtual void EraseResponse(Command command) { }
  }
}
