using System;

namespace Devart.Diagram
{
  // Brings a selected shape to the front by moving its model to the end of its parent's children.
  public class ZOrderCommandHandler : CommandHandler
  {
    public ZOrderCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands() { return new[] { typeof(SelectCommand) }; }

    public override void DisplayResponse(Command command)
    {
      IShape s = Controller.Shape, p = s.Parent;
      if (p == null || p.Children[p.Children.Count - 1] == s) return;
      p.Children.Remove(s);
      p.Children.Add(s);
      s.Invalidate();
    }
  }
}
