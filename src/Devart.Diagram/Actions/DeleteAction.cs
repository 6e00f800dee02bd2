using System.Linq;

namespace Devart.Diagram
{
  // Deletes the controller, or the whole selection when the controller is part of it.
  public class DeleteAction : Action
  {
    public DeleteAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Delete"; } }

    public override bool IsEnabled(Controller controller) { return controller != null && controller.IsCommandSupported(new DeleteCommand()); }

    protected override bool InternalExecute(Controller controller)
    {
      var sel = controllerService.SelectionService;
      // Deleting a selected controller deletes the whole selection. An unselected controller is
      // deleted alone.
      var targets = sel.IsSelected(controller) ? sel.Selections : new[] { controller };
      bool done = false;
      foreach (var c in targets.ToArray())
      {
        var command = new DeleteCommand();
        // Unsupported controllers are skipped. Each one leaves the selection before its command
        // runs. The result is true if any deletion succeeded.
        if (c.IsCommandSupported(command)) { sel.Remove(c); done |= c.Execute(command); }
      }
      return done;
    }
  }
}
