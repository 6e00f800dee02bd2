using System.Linq;

namespace Devart.Diagram
{
  // Re-routes a link straight between its ends; for a shape, every link attached to it.
  public class AutoRouteAction : Action
  {
    public AutoRouteAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Auto Route"; } }

    protected override bool InternalExecute(Controller controller)
    {
      var link = controller as LinkController;
      if (link != null) { link.ResetRoute(); return true; }
      bool done = false;
      // The loop runs over a copy, so it is unaffected if resetting a route changes the controller
      // list.
      foreach (var l in controllerService.Controllers.OfType<LinkController>().ToArray())
      {
        var m = l.LinkModel;
        // A link counts when either end lies in the shape or in any shape nested in it.
        if (m != null && (IsWithin(m.InModel, controller.Model) || IsWithin(m.OutModel, controller.Model))) { l.ResetRoute(); done = true; }
      }
      return done;
    }

    private static bool IsWithin(IModel m, IModel ancestor)
    {
      // The walk includes m itself, then goes up through its parents.
      for (; m != null; m = m.Parent) if (m == ancestor) return true;
      return false;
    }
  }
}
