namespace Devart.Diagram
{
  public class ExpandAction : Action
  {
    public ExpandAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Expand"; } }

    /// <summary>
    /// Enabled only for a collapsed collapsable controller, which makes the cast in InternalExecute
    /// hold.
    /// </summary>
    public override bool IsEnabled(Controller controller) { var c = controller as CollapsableControllerBase; return c != null && c.IsCollapsed; }

    protected override bool InternalExecute(Controller controller) { ((CollapsableControllerBase)controller).Expand(); return true; }
  }
}
