using System;

namespace Devart.Diagram
{
  // Shows the selection frame; BoundResize adds a resize grip at the bottom-right corner.
  public class SelectCommandHandler : CommandHandler
  {
    public SelectCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public bool BoundResize { get; set; }

    public override Type[] SupportedCommands() { return new[] { typeof(SelectCommand) }; }

    public override void DisplayResponse(Command command) { Controller.Shape.Invalidate(); }
    public override void EraseResponse(Command command) { Controller.Shape.Invalidate(); }
  }
}
