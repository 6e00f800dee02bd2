using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Diagram;

namespace EntityDeveloper
{
  // Deletes the element behind a shape from the model (DeleteCommand only takes it off the
  // diagram); with DeleteWithStorage its table goes too.
  public class DomainDeleteCommand : Command
  {
    /// <summary>
    /// Without the flag DeleteWithStorage stays false, so only the model element is deleted and its
    /// table is kept.
    /// </summary>
    public DomainDeleteCommand() { }
    public DomainDeleteCommand(bool deleteWithStorage) { DeleteWithStorage = deleteWithStorage; }

    public bool DeleteWithStorage { get; set; }
  }

  // Colours a shape (the "Color..." diagram command).
  public class SetShapeColorCommand : Command
  {
    public SetShapeColorCommand(Color color) { Color = color; }

    public Color Color { get; }
  }

  // Sizes a note to fit its text (the "BestFit" diagram command).
  public class BestFitCommand : Command
  {
  }

  /// <summary>
  /// For shape controllers the colour is kept on the controller as PanelDefaultColor. The
  /// controller must be a ShapeObjectControllerBase or the cast throws.
  /// </summary>
  internal class SetShapeColorCommandHandler : CommandHandler
  {
    public SetShapeColorCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(SetShapeColorCommand) };
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      ((ShapeObjectControllerBase)Controller).PanelDefaultColor = ((SetShapeColorCommand)e.Command).Color;
      Controller.Refresh(true);
    }
  }

  /// <summary>
  /// For notes the colour goes on the NoteVwModel itself. That value is what the layout file writes
  /// as the note's color attribute.
  /// </summary>
  internal class NoteSetColorCommandHandler : CommandHandler
  {
    public NoteSetColorCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(SetShapeColorCommand) };
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      ((NoteVwModel)Controller.Model).BackgroundColor = ((SetShapeColorCommand)e.Command).Color;
      Controller.Refresh();
    }
  }

  internal class NoteBestFitCommandHandler : CommandHandler
  {
    public NoteBestFitCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(BestFitCommand) };
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      // The command's result is whatever FitToContent returns.
      e.Result = ((NoteController)Controller).FitToContent();
    }
  }

  // Highlights a focused note and tells the note when its focus changes.
  internal class NoteFocusCommandHandler : FocusCommandHandler
  {
    public NoteFocusCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public event EventHandler FocusChanged;

    public override void DisplayResponse(Command command)
    {
      base.DisplayResponse(command);
      // Raised only after the base call, on both gaining and losing focus, so subscribers get one
      // event per change.
      FocusChanged?.Invoke(this, EventArgs.Empty);
    }

    public override void EraseResponse(Command command)
    {
      base.EraseResponse(command);
      FocusChanged?.Invoke(this, EventArgs.Empty);
    }
  }

  // Typing on a focused note starts editing its text with the typed character.
  internal class NoteKeyCommandHandler : CommandHandler
  {
    public NoteKeyCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(KeyPressCommand) };
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      KeyPressEventArgs args = ((KeyPressCommand)e.Command).EventArgs;
      // A key another handler already took does not start editing. Neither does a control
      // character such as Backspace, Enter or Escape.
      if (args.Handled || char.IsControl(args.KeyChar))
        return;
      EditAction edit = ControllerService.InteractionService.ActionService.GetAction<EditAction>();
      // The key counts as handled only when the edit action actually ran. Otherwise it stays free
      // for other handlers.
      args.Handled = edit.Execute(Controller, args.KeyChar.ToString());
    }
  }

  // Deleting a navigation property row deletes its association from the model.
  internal class RelationPropertyDeleteCommandHandler : CommandHandler
  {
    public RelationPropertyDeleteCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(DomainDeleteCommand) };
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      RelationProperty property = ((RelationPropertyController)Controller).Property;
      // The delete targets the property's association, not the property row. DeleteWithStorage is
      // passed through unchanged.
      ModelActions.GetSyncService(ControllerService).NotificationMediator.DomainServices.ActionService.DeleteObject(
        new DeleteActionObject(property.Association, ((DomainDeleteCommand)e.Command).DeleteWithStorage));
    }
  }

  // Selecting an enum or complex type shape selects it in the model as well (property grid, model
  // explorer).
  internal class SelectEnumOrComplexTypeCommandHandler : CommandHandler
  {
    public SelectEnumOrComplexTypeCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(SelectCommand) };
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      object element = ModelActions.GetDomainObject(ControllerService, Controller);
      // Only selecting (On) is mirrored; deselecting a shape leaves the model selection as it is.
      // Any other kind of element is ignored.
      if (((SelectCommand)e.Command).On && (element is EnumType || element is ComplexType))
        ModelActions.SelectInModel(ControllerService, (ModelObjectBase)element);
    }
  }

  // Selecting an association connector selects the association in the model as well.
  internal class SelectAssociationCommandHandler : CommandHandler
  {
    public SelectAssociationCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(SelectCommand) };
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      // Only selecting is mirrored, as for shapes.
      if (((SelectCommand)e.Command).On)
        ModelActions.SelectInModel(ControllerService, ((AssociationController)Controller).Association);
    }
  }

  // Selecting a class shape selects the class in the model as well.
  internal class ClassCommandHandler : CommandHandler
  {
    public ClassCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(SelectCommand) };
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      object element = ModelActions.GetDomainObject(ControllerService, Controller);
      // Domain objects that are not a BaseClass are not selected in the model.
      if (((SelectCommand)e.Command).On && element is BaseClass)
        ModelActions.SelectInModel(ControllerService, (ModelObjectBase)element);
    }
  }

  // The same for a complex type shape.
  internal class ModelControllerCommandHandler : ClassCommandHandler
  {
    public ModelControllerCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }
  }

  // Model objects dragged from Model Explorer (an object[]) onto the diagram: the classes, complex
  // types and enum types among them that the diagram doesn't show yet get their shapes where they
  // are dropped.
  internal class ModelObjectDropCommandHandler : CommandHandler
  {
    public ModelObjectDropCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override Type[] SupportedCommands()
    {
      return new[] { typeof(DragDropCommand) };
    }

    private ModelObjectBase[] GetElements(DragDropCommand command)
    {
      // Only an object[] payload counts. Any other drag data, or a missing sync service, yields no
      // elements.
      object[] objects = command.EventArgs.Data.GetData(typeof(object[])) as object[];
      DiagramSyncService syncService = ModelActions.GetSyncService(ControllerService);
      return objects == null || syncService == null ? new ModelObjectBase[0]
        : objects.Where(o => (o is BaseClass || o is EnumType) && syncService.GetViewModel(o) == null).Cast<ModelObjectBase>().ToArray();
    }

    protected override void OnCommandValidate(object sender, CommandValidateEventArgs e)
    {
      // The drop is offered only when at least one element would be added.
      e.IsSupported = GetElements((DragDropCommand)e.Command).Length > 0;
    }

    protected override void OnCommandExecuted(object sender, CommandExecuteEventArgs e)
    {
      DragDropCommand command = (DragDropCommand)e.Command;
      ContextController root = (ContextController)Controller;
      ModelObjectBase[] elements = GetElements(command);
      // Set on every pass, including drag-over passes where Drop is false and nothing is added.
      e.Result = elements.Length > 0;
      // Shapes are placed only on the actual drop, and only when AddOnDiagram reports success.
      if (!command.Drop || !DiagramUtils.AddOnDiagram(ControllerService.Diagram, root.ContextModel, elements.OfType<BaseClass>().ToList(), elements.OfType<EnumType>().ToList(), false))
        return;
      PointD location = command.Location;
      foreach (ModelObjectBase element in elements)
      {
        root.ModifyShapeObjectLocation(element, location);
        // Each following shape is shifted by (20, 20). The third element lands at Location + (40,
        // 40).
        location = location + new PointD(20, 20);
      }
    }
  }
}
