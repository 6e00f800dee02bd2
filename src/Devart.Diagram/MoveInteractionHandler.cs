using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Devart.Diagram
{
  // Drags the selected controllers; on release each one gets a MoveCommand with its new location.
  // NewParent is the controller under the mouse that the drop would go to.
  public class MoveInteractionHandler : InteractionHandler
  {
    private PointF start;
    private bool started;
    private SizeF offset;

    public MoveInteractionHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public Controller NewParent { get; set; }
    public SizeF Offset { get { return offset; } }

    /// <summary>
    /// If the dragged controller is not selected, only it moves. Of the selection, a child whose
    /// ancestor is also selected is dropped: with A and its child B selected, only A gets a
    /// MoveCommand.
    /// </summary>
    protected internal virtual Controller[] GetMovableControllers()
    {
      var sel = ControllerService.SelectionService.Selections;
      if (!sel.Contains(Controller)) sel = new[] { Controller };
      // A controller whose ancestor also moves is carried by the ancestor.
      return sel.Where(c => !sel.Any(o => o != c && IsAncestor(o, c))).ToArray();
    }

    private static bool IsAncestor(Controller a, Controller c)
    {
      for (var p = c.Parent; p != null; p = p.Parent) if (p == a) return true;
      return false;
    }

    protected override void OnMouseMove(DiagramMouseEventArgs e)
    {
      // The drag origin is the first move point, not the mouse-down point.
      if (!started) { start = e.Point; started = true; }
      offset = new SizeF(e.Point.X - start.X, e.Point.Y - start.Y);
      // The moving controllers are excluded from the hit test, so a shape cannot become its own
      // drop target. When nothing is hit, the root is the target.
      var hit = ControllerService.Diagram.HitTest(e.Point, GetMovableControllers());
      NewParent = hit != null ? hit.Controller : ControllerService.RootController;
      // The feedback shows absolute bounds shifted by the offset.
      ControllerService.Diagram.DragFeedback = GetMovableControllers().Select(c => { var r = c.Shape.AbsoluteBounds; r.Offset(offset.Width, offset.Height); return r; }).ToArray();
      ControllerService.ViewService.Invalidate();
    }

    /// <summary>
    /// Rejects a null parent, a moving controller, or any descendant of one.
    /// </summary>
    protected virtual bool ValidateMove(Controller parent)
    {
      return parent != null && !GetMovableControllers().Any(c => c == parent || IsAncestor(c, parent));
    }

    protected override void OnMouseUp(DiagramMouseEventArgs e)
    {
      try
      {
        // A click without any movement, or a drag that returns to its start, changes nothing and
        // records no undo step.
        if (!started || (offset.Width == 0 && offset.Height == 0)) return;
        var diagram = ControllerService.Diagram;
        // All moves go into one undo transaction, so a single undo reverts the whole group.
        diagram.UndoService.BeginTransaction("Move");
        try
        {
          foreach (var c in GetMovableControllers())
          {
            if (c.Model == null) continue;
            // The location is taken in pixels, shifted, snapped to the grid, and stored back in
            // pixel units.
            PointF p = c.Model.Location.ToPointF(ControllerService.MeasureConverter);
            p = diagram.Snap(new PointF(p.X + offset.Width, p.Y + offset.Height));
            c.Execute(new MoveCommand(PointD.FromPointF(p)));
          }
        }
        finally { diagram.UndoService.EndTransaction(); }
      }
      finally { Close(); }
    }

    public override void Close()
    {
      // Clears the drag outline on every close path.
      ControllerService.Diagram.DragFeedback = null;
      base.Close();
    }
  }
}
