using System;
using System.Drawing;

namespace Devart.Diagram
{
  // Drags the bottom-right corner of a controller's shape; the new size goes out as a ResizeCommand.
  public class ResizeInteractionHandler : InteractionHandler
  {
    private readonly ResizeCommand command;
    private RectangleF bounds;

    public ResizeInteractionHandler(Controller controller, ControllerService controllerService, ResizeCommand command)
      : base(controller, controllerService)
    {
      this.command = command;
    }

    /// <summary>
    /// The top-left corner stays fixed for the whole drag; only width and height follow the mouse.
    /// </summary>
    public override void Init() { bounds = Controller.Shape.AbsoluteBounds; }

    protected override void OnMouseMove(DiagramMouseEventArgs e)
    {
      // Keeps at least 10 on each side even when the mouse passes left of or above the corner.
      bounds.Width = Math.Max(10, e.Point.X - bounds.X);
      bounds.Height = Math.Max(10, e.Point.Y - bounds.Y);
      ControllerService.Diagram.DragFeedback = new[] { bounds };
      ControllerService.ViewService.Invalidate();
    }

    protected override void OnMouseUp(DiagramMouseEventArgs e)
    {
      try
      {
        var diagram = ControllerService.Diagram;
        diagram.UndoService.BeginTransaction("Resize");
        // Without any movement the command carries the starting size. It goes inside an undo
        // transaction, so one undo reverts the resize.
        try { Controller.Execute(new ResizeCommand(Controller, SizeD.FromSizeF(bounds.Size))); }
        finally { diagram.UndoService.EndTransaction(); }
      }
      finally
      {
        // The outline is cleared and the handler closed even if the command throws.
        ControllerService.Diagram.DragFeedback = null;
        Close();
      }
    }
  }
}
