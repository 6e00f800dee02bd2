using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Devart.Diagram
{
  // Controller of an ILinkModel: draws the link between the borders of its end shapes (or at their
  // ports), follows the ends when they move or resize, and re-points the ends on a LinkCommand.
  public class LinkController : Controller
  {
    private readonly List<IModel> watched = new List<IModel>();

    public LinkController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    public ILinkModel LinkModel { get { return Model as ILinkModel; } }
    public LinkShape LinkShape { get { return (LinkShape)Shape; } }

    protected override IShape CreateShape() { return new LinkShape(ControllerService.ViewService, this) { Cursor = System.Windows.Forms.Cursors.Hand }; }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      CommandHandlers.Add(new LinkSelectCommandHandler(this, ControllerService));
      CommandHandlers.Add(new DeleteCommandHandler(this, ControllerService));
      var link = new AnonymousCommandHandler(this, ControllerService, typeof(LinkCommand));
      link.CommandExecute += OnLinkCommand;
      CommandHandlers.Add(link);
    }

    protected override void OnInitialized()
    {
      base.OnInitialized();
      Watch();
      if (ControllerService.RootController == null) return;
      Refresh();
    }

    protected override void OnFinishing()
    {
      Unwatch();
      base.OnFinishing();
    }

    // Follows the end models and their ancestors, so the link moves with a shape that holds the end.
    private void Watch()
    {
      Unwatch();
      var link = LinkModel;
      if (link == null) return;
      foreach (var end in new[] { link.InModel, link.OutModel })
        for (var m = end; m != null; m = m.Parent)
          if (!watched.Contains(m)) { watched.Add(m); m.Changed += EndChanged; }
    }

    private void Unwatch()
    {
      foreach (var m in watched) m.Changed -= EndChanged;
      watched.Clear();
    }

    private void EndChanged(object sender, ModelChangeEventArgs e)
    {
      if (e.Changes.GetChange("Location") == null && e.Changes.GetChange("Size") == null && e.Changes.GetChange("IsCollapsed") == null) return;
      // The end's own controller may not have seen the change yet; its shape must be current first.
      var end = ControllerService.GetControllerForModel(sender as IModel);
      if (end != null) end.Refresh();
      if (!ControllerService.LayoutService.Router.PreserveRouteMode) LinkShape.Bends.Clear();
      Refresh();
    }

    protected override void ModelChanged(object sender, ModelChangeEventArgs e)
    {
      if (e.Changes.GetChange("InModel") != null || e.Changes.GetChange("OutModel") != null) { LinkShape.Bends.Clear(); Watch(); }
      base.ModelChanged(sender, e);
    }

    private void OnLinkCommand(object sender, CommandExecuteEventArgs e)
    {
      var c = (LinkCommand)e.Command;
      var link = LinkModel;
      if (link == null) { e.Result = false; return; }
      link.BeginUpdate();
      if ((c.LinkCommandType & LinkCommandType.SetIn) != 0) { link.InModel = c.InModel; link.InPort = c.InPort; }
      if ((c.LinkCommandType & LinkCommandType.SetOut) != 0) { link.OutModel = c.OutModel; link.OutPort = c.OutPort; }
      link.EndUpdate();
      Watch();
      Refresh();
      e.Result = true;
    }

    protected override void FillShape(IShape shapeToFill)
    {
      if (shapeToFill != Shape) return;
      var link = LinkModel;
      var inShape = EndShape(link != null ? link.InModel : null);
      var outShape = EndShape(link != null ? link.OutModel : null);
      if (inShape == null || outShape == null) { LinkShape.SetPoints(null); return; }
      var bends = LinkShape.Bends;
      RectangleF ri = inShape.AbsoluteBounds, ro = outShape.AbsoluteBounds;
      PointF first = PortPoint(ri, link.InPort), last = PortPoint(ro, link.OutPort);
      PointF nextIn = bends.Count > 0 ? bends[0] : (link.OutPort != null ? last : Center(ro));
      PointF nextOut = bends.Count > 0 ? bends[bends.Count - 1] : (link.InPort != null ? first : Center(ri));
      if (link.InPort == null) first = Border(ri, nextIn);
      if (link.OutPort == null) last = Border(ro, nextOut);
      var pts = new List<PointF> { first };
      pts.AddRange(bends);
      pts.Add(last);
      LinkShape.SetPoints(pts.ToArray());
    }

    private IShape EndShape(IModel model)
    {
      for (var m = model; m != null; m = m.Parent)
      {
        var c = ControllerService.GetControllerForModel(m);
        if (c != null && c.Shape.IsShown) return c.Shape;
      }
      return null;
    }

    private static PointF Center(RectangleF r) { return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2); }

    private PointF PortPoint(RectangleF r, IModel port)
    {
      if (port == null) return Center(r);
      var p = port.Location.ToPointF(ControllerService.MeasureConverter);
      return new PointF(Math.Min(r.Right, r.X + p.X), Math.Min(r.Bottom, r.Y + p.Y));
    }

    // Where the line from the rectangle's centre towards the point leaves the rectangle.
    private static PointF Border(RectangleF r, PointF toward)
    {
      var c = Center(r);
      float dx = toward.X - c.X, dy = toward.Y - c.Y;
      if (dx == 0 && dy == 0) return c;
      float tx = dx == 0 ? float.MaxValue : (r.Width / 2) / Math.Abs(dx);
      float ty = dy == 0 ? float.MaxValue : (r.Height / 2) / Math.Abs(dy);
      float t = Math.Min(1f, Math.Min(tx, ty));
      return new PointF(c.X + dx * t, c.Y + dy * t);
    }

    public override InteractionHandler GetInteractionHandler(Command command)
    {
      return command is MoveCommand ? BendHandleController.InsertBend(this) : null;
    }

    protected virtual InteractionHandler GetLinkInteractionHandler(LinkCommand command)
    {
      return new LinkInteractionHandler(this, ControllerService, command, true, true);
    }

    // Starts dragging one end of the link to another shape.
    internal InteractionHandler CreateEndInteraction(bool inEnd)
    {
      var link = LinkModel;
      var command = new LinkCommand(inEnd ? LinkCommandType.SetIn : LinkCommandType.SetOut, link, link.OutModel, link.OutPort, link.InModel, link.InPort);
      return GetLinkInteractionHandler(command);
    }

    // Drops every bend so the link runs straight between its ends again.
    public void ResetRoute()
    {
      LinkShape.Bends.Clear();
      Refresh();
    }
  }
}
