namespace Devart.Diagram
{
  // A user action (menu item) run on a controller, by default the primary selection.
  public abstract class Action
  {
    protected Action(ControllerService controllerService) { this.controllerService = controllerService; }

    protected readonly ControllerService controllerService;
    public ControllerService ControllerService { get { return controllerService; } }

    public abstract string Name { get; }
    public virtual string Caption { get { return Name; } }

    public virtual bool IsEnabled(Controller controller) { return controller != null; }

    /// <summary>
    /// The primary selection may be null, and the default IsEnabled then refuses it.
    /// </summary>
    public bool Execute() { return Execute(controllerService.SelectionService.PrimarySelection); }

    public bool Execute(Controller controller)
    {
      if (!IsEnabled(controller)) return false;
      // IsEnabled is checked first, so a disabled action opens no transaction. Everything
      // InternalExecute changes forms one undo step named by Caption, and finally closes it even
      // on an exception.
      controllerService.Diagram.UndoService.BeginTransaction(Caption);
      try { return InternalExecute(controller); }
      finally { controllerService.Diagram.UndoService.EndTransaction(); }
    }

    protected abstract bool InternalExecute(Controller controller);
  }
}
