using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Devart.Diagram
{
  public enum BendHandleKind
  {
    In,
    Out,
    Bend
  }

  // A small square handle on a selected link: the in/out end handles reconnect the link, a bend
  // handle moves its bend point. Commands of the transparent types pass through to the link.
  public class BendHandleController : Controller
  {
    private readonly List<Type> transparentTypes = new List<Type>();

    public BendHandleController(ControllerService controllerService, LinkController link) : base(controllerService)
    {
      Link = link;
    }

    public LinkController Link { get; }
    public BendHandleKind Kind { get; set; }
    public int BendIndex { get; set; }

    public void AddTransParentCommandTypes(Type[] types)
    {
      foreach (var t in types) if (!transparentTypes.Contains(t)) transparentTypes.Add(t);
    }

    protected override IShape CreateShape()
    {
      return new PanelShape(ControllerService.ViewService, this)
      {
        Size = new SizeD(7, 7, MeasurementUnits.PixelUnit),
        Color = SystemColors.Window,
        Pen = ControllerService.ViewService.Palette.GetCenterPenPx(Color.Black, 1f),
        Cursor = System.Windows.Forms.Cursors.SizeAll
      };
    }

    public override bool Execute(Command command)
    {
      if (transparentTypes.Any(t => t.IsInstanceOfType(command))) return Link.Execute(command);
      return base.Execute(command);
    }

    public override InteractionHandler GetInteractionHandler(Command command)
    {
      if (Kind == BendHandleKind.Bend) return new BendDrag(Link, BendIndex);
      return Link.CreateEndInteraction(Kind == BendHandleKind.In);
    }

    // Puts the handle's centre at the absolute point.
    public void PlaceAt(PointF p)
    {
      var parent = Shape.Parent;
      PointF origin = parent != null ? parent.AbsoluteBounds.Location : PointF.Empty;
      Shape.Location = PointD.FromPointF(new PointF(p.X - origin.X - 3.5f, p.Y - origin.Y - 3.5f));
    }

    // Dragging the link body inserts a bend at the nearest segment and moves it.
    internal static InteractionHandler InsertBend(LinkController link) { return new BendDrag(link, -1); }

    private class BendDrag : InteractionHandler
    {
      private readonly LinkController link;
      private int index;

      public BendDrag(LinkController link, int index) : base(link, link.ControllerService) { this.link = link; this.index = index; }

      protected override void OnMouseMove(DiagramMouseEventArgs e)
      {
        var shape = link.LinkShape;
        var p = ControllerService.Diagram.Snap(e.Point);
        if (index < 0) { index = System.Math.Min(shape.NearestSegment(e.Point), shape.Bends.Count); shape.Bends.Insert(index, p); }
        if (index >= shape.Bends.Count) return;
        shape.Bends[index] = p;
        link.Refresh();
        if (link.IsSelected) link.Execute(new SelectCommand(true));
      }
    }
  }
}
