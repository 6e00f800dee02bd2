using System.Drawing;

namespace Devart.Diagram
{
  // Drags one end of a link (the end named by the command's type) onto another shape. On release
  // the command, pointed at the model under the mouse, goes to the link controller. With
  // validateTarget the target must accept the link (a LinkTargetCommandHandler); allowSameEnds
  // lets both ends sit on one model.
  public class LinkInteractionHandler : InteractionHandler
  {
    private readonly LinkCommand command;
    private readonly bool validateTarget;
    private readonly bool allowSameEnds;
    private Controller target;

    public LinkInteractionHandler(Controller controller, ControllerService controllerService, LinkCommand command, bool validateTarget, bool allowSameEnds)
      : base(controller, controllerService)
    {
      this.command = command;
      this.validateTarget = validateTarget;
      this.allowSameEnds = allowSameEnds;
    }

    public LinkCommand Command { get { return command; } }
    public Controller Target { get { return target; } }

    private bool SetsIn { get { return (command.LinkCommandType & LinkCommandType.SetIn) != 0; } }

    protected virtual bool CanLinkTo(Controller c)
    {
      if (c == null || c == Controller || !(c.Model is ILinkableModel)) return false;
      IModel other = SetsIn ? command.OutModel : command.InModel;
      if (!allowSameEnds && c.Model == other) return false;
      return !validateTarget || c.IsCommandSupported(command);
    }

    protected override void OnMouseMove(DiagramMouseEventArgs e)
    {
      target = null;
      var hit = ControllerService.Diagram.HitTest(e.Point, Controller);
      for (var c = hit != null ? hit.Controller : null; c != null; c = c.Parent)
        if (CanLinkTo(c)) { target = c; break; }
      var diagram = ControllerService.Diagram;
      var mark = new RectangleF(e.Point.X - 3, e.Point.Y - 3, 6, 6);
      diagram.DragFeedback = target != null ? new[] { target.Shape.AbsoluteBounds, mark } : new[] { mark };
      ControllerService.ViewService.Invalidate();
    }

    protected override void OnMouseUp(DiagramMouseEventArgs e)
    {
      try
      {
        if (target == null) return;
        if (SetsIn) { command.InModel = target.Model; command.InPort = null; }
        else { command.OutModel = target.Model; command.OutPort = null; }
        ControllerService.Diagram.UndoService.BeginTransaction("Link");
        try { Controller.Execute(command); }
        finally { ControllerService.Diagram.UndoService.EndTransaction(); }
      }
      finally { Close(); }
    }

    public override void Close()
    {
      ControllerService.Diagram.DragFeedback = null;
      base.Close();
    }
  }
}
