using System.Drawing;

namespace Devart.Diagram
{
  // Root controller of a free-form sheet: its shape is the back layer, a large panel under every
  // other shape whose Color is the sheet background. A root model that is an ILayerModel sets the
  // grid. Shapes moved on the sheet may be dropped anywhere.
  public class FreeFormRootController : Controller
  {
    public FreeFormRootController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    public PanelShape BackLayer { get { return (PanelShape)Shape; } }

    protected override IShape CreateShape()
    {
      return new PanelShape(ControllerService.ViewService, this)
      {
        Size = new SizeD(100000, 100000, MeasurementUnits.PixelUnit),
        Color = SystemColors.Window
      };
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      CommandHandlers.Add(new SelectCommandHandler(this, ControllerService));
    }

    protected override void FillShape(IShape shapeToFill)
    {
      if (shapeToFill != Shape) return;
      var layer = Model as ILayerModel;
      var diagram = ControllerService.Diagram;
      if (layer != null)
      {
        diagram.ShowGrid = layer.GridEnabled;
        if (!layer.GridSize.IsEmpty) diagram.GridStep = layer.GridSize.ToFloat(ControllerService.MeasureConverter);
      }
    }

    protected override void ModelChanged(object sender, ModelChangeEventArgs e)
    {
      base.ModelChanged(sender, e);
      ControllerService.ViewService.Invalidate();
    }

    public override bool CanSelect(SelectFlags selectFlags) { return false; }

    public override InteractionHandler GetInteractionHandler(Command command) { return null; }
  }
}
