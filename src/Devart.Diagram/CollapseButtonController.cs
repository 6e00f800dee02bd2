using System.Drawing;

namespace Devart.Diagram
{
  // The small +/- button in a collapsable shape's header; clicking it folds or unfolds the owner.
  public class CollapseButtonController : Controller
  {
    private readonly CollapsableControllerBase owner;

    public CollapseButtonController(ControllerService controllerService, CollapsableControllerBase owner) : base(controllerService)
    {
      this.owner = owner;
    }

    public CollapsableControllerBase Owner { get { return owner; } }

    protected override IShape CreateShape()
    {
      var shape = new ButtonShape(ControllerService.ViewService, this);
      shape.Size = new SizeD(15, 15);
      shape.Cursor = System.Windows.Forms.Cursors.Hand;
      shape.HintText = "Collapse/Expand";
      return shape;
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      var up = new AnonymousCommandHandler(this, ControllerService, typeof(MouseUpCommand));
      up.CommandExecute += (s, e) =>
      {
        var actions = ControllerService.InteractionService.ActionService;
        // The action is chosen from the owner's current state, so each click toggles it. The
        // action's result becomes the command result.
        e.Result = owner.IsCollapsed ? actions.ExecuteAction<ExpandAction>(owner) : actions.ExecuteAction<CollapseAction>(owner);
        // Marking it handled stops the diagram from passing this mouse-up on to ancestor
        // controllers or the pressed controller.
        e.Command.Handled = true;
      };
      CommandHandlers.Add(up);
    }

    private class ButtonShape : Shape
    {
      public ButtonShape(ViewService viewService, CollapseButtonController controller) : base(viewService, controller) { }

      protected override void DrawShape(GdiCanvas canvas, RectangleF r)
      {
        var g = canvas.UsedGraphics;
        var c = (CollapseButtonController)Controller;
        var pen = ViewService.Palette.GetCenterPenPx(Controller.IsMouseOver ? SystemColors.Highlight : Color.DimGray, 1f);
        // Insets 2 at top and left and 3 at bottom and right, so the outline stays inside the
        // shape. A 15x15 shape gives a 10x10 box.
        var box = new RectangleF(r.X + 2, r.Y + 2, r.Width - 5, r.Height - 5);
        g.FillRectangle(ViewService.Palette.GetBrush(Color.FromArgb(160, Color.White)), box);
        g.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
        float cx = box.X + box.Width / 2, cy = box.Y + box.Height / 2;
        // The horizontal bar is always drawn; the vertical bar below makes it a plus only while
        // the owner is collapsed.
        g.DrawLine(pen, box.X + 2, cy, box.Right - 2, cy);
        if (c.owner.IsCollapsed) g.DrawLine(pen, cx, box.Y + 2, cx, box.Bottom - 2);
      }
    }
  }
}
