using System.Linq;

namespace Devart.Diagram
{
  // Expands every collapsed shape of the diagram.
  public class ExpandAllAction : Action
  {
    public ExpandAllAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Expand All"; } }

    /// <summary>
    /// The given controller is ignored. The action is enabled while at least one shape is
    /// collapsed.
    /// </summary>
    public override bool IsEnabled(Controller controller) { return controllerService.Controllers.OfType<CollapsableControllerBase>().Any(c => c.IsCollapsed); }

    protected override bool InternalExecute(Controller controller)
    {
      // The loop runs over a copy of the list. Every collapsable shape gets Expand, including ones
      // already expanded.
      foreach (var c in controllerService.Controllers.OfType<CollapsableControllerBase>().ToArray()) c.Expand();
      return true;
    }
  }
}
