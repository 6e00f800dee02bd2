using System.Drawing;
using Devart.Diagram;

namespace EntityDeveloper
{
  // Marks the shapes and connectors related to a selected one (selection-based highlighting).
  internal interface IAssignDerivedController
  {
    void RefreshDerivedControllers(bool assign);
  }

  // A class shape controller over ShapeObjectControllerBase, with its steps under the names the
  // class controller overrides: its add-member action, command handlers, related-shape marking,
  // inner shapes, fill, icon, colour and add-child routing.
  internal abstract class ShapeControllerBase : ShapeObjectControllerBase
  {
    protected ShapeControllerBase(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    protected internal abstract Devart.Diagram.Action CreateAction(bool showTextEditor);

    protected internal override Devart.Diagram.Action GetAddChildAction(bool showEditor)
    {
      return CreateAction(showEditor);
    }

    protected override void RegisterCommandHandlers()
    {
      AddCommandHandlers();
    }

    protected virtual void AddCommandHandlers()
    {
      base.RegisterCommandHandlers();
    }

    protected override void RefreshDerivedControllersInternal(bool assign)
    {
      UpdateRelatedViewModels(assign);
    }

    // Marks (or unmarks) the shapes related to this one while it is selected.
    protected virtual void UpdateRelatedViewModels(bool hide)
    {
    }

    protected override void PopulateInnerShapes(IShape outerShape, IShape fixedShape, IShape collapsedShape)
    {
      CreateShapes(outerShape, fixedShape, collapsedShape);
    }

    protected virtual void CreateShapes(IShape target, IShape templateShape, IShape templateShadow)
    {
      base.PopulateInnerShapes(target, templateShape, templateShadow);
    }

    protected override void FillShape(IShape shapeToFill)
    {
      UpdateShapes(shapeToFill);
    }

    protected virtual void UpdateShapes(IShape shape)
    {
      base.FillShape(shape);
    }

    protected abstract Bitmap GetIcon();

    protected override Bitmap IconBitmap
    {
      get { return GetIcon(); }
    }

    protected internal abstract Color GetShapeColor();

    protected internal abstract void SetShapeColor(Color value);

    protected internal override Color PanelDefaultColor
    {
      get { return GetShapeColor(); }
      set { SetShapeColor(value); }
    }

    protected override void OnAddChild(object sender, CommandExecuteEventArgs e)
    {
      OnCommandExecute(sender, e);
    }

    protected virtual void OnCommandExecute(object sender, CommandExecuteEventArgs args)
    {
      base.OnAddChild(sender, args);
    }

    protected override void OnAddChildValidate(object sender, CommandValidateEventArgs e)
    {
      OnCommandValidate(sender, e);
    }

    protected virtual void OnCommandValidate(object sender, CommandValidateEventArgs args)
    {
      base.OnAddChildValidate(sender, args);
    }
  }

  // The same for the complex type controller, which names its icon Icon(), its marking
  // SyncAssociationViews and routes added children in ExecuteCommand/ValidateCommand.
  internal abstract class ModelController : ShapeControllerBase
  {
    protected ModelController(ControllerService controllerService, IModel model) : base(controllerService, model) { }

    protected abstract Bitmap Icon();

    protected sealed override Bitmap GetIcon()
    {
      return Icon();
    }

    protected sealed override void UpdateRelatedViewModels(bool hide)
    {
      SyncAssociationViews(hide);
    }

    protected virtual void SyncAssociationViews(bool assign)
    {
    }

    protected sealed override void OnCommandExecute(object sender, CommandExecuteEventArgs args)
    {
      ExecuteCommand(sender, args);
    }

    protected override void ExecuteCommand(object sender, CommandExecuteEventArgs e)
    {
      base.OnCommandExecute(sender, e);
    }

    protected sealed override void OnCommandValidate(object sender, CommandValidateEventArgs args)
    {
      ValidateCommand(sender, args);
    }

    protected override void ValidateCommand(object sender, CommandValidateEventArgs e)
    {
      base.OnCommandValidate(sender, e);
    }
  }
}
