using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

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
      DispatchKey(command, e);
      return e.Result;
    }

    // A key handler receives the key commands in its own OnKeyDown(KeyEventArgs) and
    // OnKeyPress(KeyPressEventArgs) methods, the most derived one of each; a key it marks Handled
    // handles the command.
    private void DispatchKey(Command command, CommandExecuteEventArgs e)
    {
      var down = command as KeyDownCommand;
      var press = command as KeyPressCommand;
      if (down == null && press == null) return;
      object args = down != null ? (object)down.EventArgs : press.EventArgs;
      string name = down != null ? "OnKeyDown" : "OnKeyPress";
      for (Type t = GetType(); t != null && t != typeof(CommandHandler); t = t.BaseType)
      {
        var method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
          null, new[] { args.GetType() }, null);
        if (method == null) continue;
        try { method.Invoke(this, new[] { args }); }
        catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
        break;
      }
      if (down != null ? down.EventArgs.Handled : press.EventArgs.Handled)
      {
        ((HandlableCommand)command).Handled = true;
        e.Result = true;
      }
    }

    protected virtual void OnCommandValidate(object sender, CommandValidateEventArgs e) { }
    protected virtual void OnCommandExecuted(object sender, CommandExecuteEventArgs e) { }

    public virtual void DisplayResponse(Command command) { }
    public virtual void EraseResponse(Command command) { }
  }
}
