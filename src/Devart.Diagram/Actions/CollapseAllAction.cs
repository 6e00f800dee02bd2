using System.Linq;

namespace Devart.Diagram
{
  // Collapses every collapsable shape of the diagram.
  public class CollapseAllAction : Action
  {
    public CollapseAllAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Collapse All"; } }

    /// <summary>
    /// The given controller is ignored. The action is enabled while at least one shape is expanded.
    /// </summary>
    public override bool IsEnabled(Controller controller) { return controllerService.Controllers.OfType<CollapsableControllerBase>().Any(c => !c.IsCollapsed); }

    protected override bool InternalExecute(Controller controller)
    {
      // The loop runs over a copy of the list. Every collapsable shape gets Collapse, including
      // ones already collapsed.
      foreach (var c in controllerService.Controllers.OfType<CollapsableControllerBase>().ToArray()) c.Collapse();
      return true;
    }
  }
}
