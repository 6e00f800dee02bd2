using System.Drawing;

namespace Devart.Diagram
{
  // A controller for an ICollapsableModel. Its outer shape holds a fixed header shape (height
  // FixedHeight) and below it the body shape, which is hidden while the model is collapsed.
  public abstract class CollapsableControllerBase : Controller
  {
    private PanelShape fixedShape;
    private PanelShape collapsedShape;

    protected CollapsableControllerBase(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    public IShape FixedShape { get { var s = Shape; return fixedShape; } }
    public IShape CollapsedShape { get { var s = Shape; return collapsedShape; } }
    public bool IsCollapsed { get { var m = Model as ICollapsableModel; return m != null && m.IsCollapsed; } }

    protected override IShape CreateShape()
    {
      var outer = CreateOuterShape();
      var m = Model as ICollapsableModel;
      fixedShape = new PanelShape(ControllerService.ViewService, this) { Color = Color.Transparent, AlignStyle = ShapeAlignStyle.Top };
      fixedShape.Size = new SizeD(outer.Size.Width, m != null ? m.FixedHeight : new Dimension(20));
      collapsedShape = new PanelShape(ControllerService.ViewService, this) { Color = Color.Transparent, AlignStyle = ShapeAlignStyle.Fill };
      collapsedShape.Size = new SizeD(outer.Size.Width, Dimension.Max(outer.Size.Height - fixedShape.Size.Height, Dimension.Empty));
      ((Shape)outer).AddChild(fixedShape);
      ((Shape)outer).AddChild(collapsedShape);
      PopulateInnerShapes(outer, fixedShape, collapsedShape);
      return outer;
    }

    // A box stands free on its parent: it is selected first (with a resize grip when the select
    // handler's BoundResize is set), comes to the front when selected, is moved and resized, and
    // is deleted from the diagram with its connectors.
    protected override void RegisterCommandHandlers()
    {
      CommandHandlers.Add(new SelectCommandHandler(this, ControllerService));
      CommandHandlers.Add(new ZOrderCommandHandler(this, ControllerService));
      CommandHandlers.Add(new MoveCommandHandler(this, ControllerService));
      CommandHandlers.Add(new ResizeCommandHandler(this, ControllerService));
      CommandHandlers.Add(new DeleteCommandHandler(this, ControllerService));
      base.RegisterCommandHandlers();
    }

    protected virtual IShape CreateOuterShape() { return new PanelShape(ControllerService.ViewService, this); }

    protected virtual void PopulateInnerShapes(IShape outerShape, IShape fixedShape, IShape collapsedShape) { }

    protected override void FillShape(IShape shapeToFill)
    {
      var m = Model as ICollapsableModel;
      if (m == null || shapeToFill != Shape) { base.FillShape(shapeToFill); return; }
      shapeToFill.BeginUpdate();
      fixedShape.Size = new SizeD(fixedShape.Size.Width, m.FixedHeight);
      collapsedShape.Visible = !m.IsCollapsed;
      shapeToFill.Location = Model.Location;
      shapeToFill.Size = m.IsCollapsed ? new SizeD(Model.Size.Width, m.FixedHeight) : Model.Size;
      shapeToFill.EndUpdate();
    }

    public void Collapse() { SetCollapsed(true); }
    public void Expand() { SetCollapsed(false); }

    private void SetCollapsed(bool collapsed)
    {
      var m = Model as ICollapsableModel;
      if (m == null || m.IsCollapsed == collapsed) return;
      m.IsCollapsed = collapsed;
      Refresh(true);
      var auto = Parent as IAutoSizeController;
      if (auto != null) auto.UpdateSize(this);
      ControllerService.ViewService.Invalidate();
    }
  }
}
