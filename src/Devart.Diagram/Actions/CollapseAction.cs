namespace Devart.Diagram
{
  public class CollapseAction : Action
  {
    public CollapseAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Collapse"; } }

    /// <summary>
    /// Enabled only for a collapsable controller that is not collapsed, which makes the cast in
    /// InternalExecute hold.
    /// </summary>
    public override bool IsEnabled(Controller controller) { var c = controller as CollapsableControllerBase; return c != null && !c.IsCollapsed; }

    protected override bool InternalExecute(Controller controller) { ((CollapsableControllerBase)controller).Collapse(); return true; }
  }
}
