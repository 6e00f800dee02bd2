using System.Collections.Generic;
using Devart.Diagram;

namespace EntityDeveloper
{
  // Adds a new element to the diagram's model and shows it on the diagram, selected.
  internal abstract class ModelAddActionBase : Action
  {
    protected ModelAddActionBase(ControllerService controllerService) : base(controllerService) { }

    protected ContextModel ContextModel
    {
      // This is always the root controller's model, whatever controller the action runs on. Null
      // disables every add action.
      get { return ModelActions.GetContextModel(controllerService, controllerService.RootController); }
    }

    public override bool IsEnabled(Controller controller)
    {
      return ContextModel != null;
    }

    protected bool ShowOnDiagram(BaseClass cls, EnumType enumType)
    {
      // Each element is wrapped in its own list; a null argument gives an empty list.
      List<BaseClass> classes = new List<BaseClass>();
      List<EnumType> enumTypes = new List<EnumType>();
      if (cls != null)
        classes.Add(cls);
      if (enumType != null)
        enumTypes.Add(enumType);
      return DiagramUtils.AddOnDiagram(controllerService.Diagram, ContextModel, classes, enumTypes, false);
    }

    // Starts in-place editing of the name of the element just shown.
    protected void EditName(object element)
    {
      // If the element has no view model or controller yet, nothing is edited. The element has to
      // be shown on the diagram first.
      IModel viewModel = ModelActions.GetSyncService(controllerService).GetViewModel(element);
      Controller controller = viewModel == null ? null : controllerService.GetControllerForModel(viewModel);
      if (controller != null)
        controllerService.InteractionService.ActionService.ExecuteAction<EditAction>(controller);
    }
  }

  // Adds a class through the class editor.
  internal class AddClassAction : ModelAddActionBase
  {
    public AddClassAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Add Class..."; } }

    protected override bool InternalExecute(Controller controller)
    {
      // With true the class editor is shown; a null result fails the action without touching the
      // diagram.
      Class cls = Services.GetActionProvider(ContextModel).AddNewClass(true);
      return cls != null && ShowOnDiagram(cls, null);
    }
  }

  // Adds a class without a dialog and starts editing its name on the diagram.
  internal class InsertClassAction : ModelAddActionBase
  {
    public InsertClassAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Insert Class"; } }

    protected override bool InternalExecute(Controller controller)
    {
      Class cls = Services.GetActionProvider(ContextModel).AddNewClass(false);
      // The class is shown before EditName so that a controller exists for its view model.
      if (cls == null || !ShowOnDiagram(cls, null))
        return false;
      EditName(cls);
      return true;
    }
  }

  /// <summary>
  /// Adds a complex type through its editor, only where the model's descriptor supports complex
  /// types. It goes on the diagram as a class.
  /// </summary>
  internal class AddComplexTypeAction : ModelAddActionBase
  {
    public AddComplexTypeAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Add Complex Type..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return base.IsEnabled(controller) && Services.GetModelDescriptor(ContextModel).IsComplexTypeSupported;
    }

    protected override bool InternalExecute(Controller controller)
    {
      ComplexType complexType = Services.GetActionProvider(ContextModel).AddNewComplexType(true);
      return complexType != null && ShowOnDiagram(complexType, null);
    }
  }

  /// <summary>
  /// Adds an enum through its editor, only where the model's descriptor reports enum support for
  /// this model.
  /// </summary>
  internal class AddEnumTypeAction : ModelAddActionBase
  {
    public AddEnumTypeAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Add Enum..."; } }

    public override bool IsEnabled(Controller controller)
    {
      return base.IsEnabled(controller) && Services.GetModelDescriptor(ContextModel).GetEnumSupported(ContextModel);
    }

    protected override bool InternalExecute(Controller controller)
    {
      EnumType enumType = Services.GetActionProvider(ContextModel).AddNewEnumType(true);
      return enumType != null && ShowOnDiagram(null, enumType);
    }
  }

  // Adds an association through the association editor; its connector appears when both of its
  // classes are on the diagram.
  internal class AddAssociationAction : ModelAddActionBase
  {
    public AddAssociationAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Add Association..."; } }

    protected override bool InternalExecute(Controller controller)
    {
      Association association = Services.GetActionProvider(ContextModel).AddNewAssociation();
      if (association == null)
        return false;
      // No shape is added here; CheckAssociationVisibility decides whether a connector is shown.
      DiagramUtils.CheckAssociationVisibility(controllerService.Diagram, association);
      return true;
    }
  }

  /// <summary>
  /// Adds an inheritance through its editor; CheckInheritanceVisibility decides whether its
  /// connector is shown.
  /// </summary>
  internal class AddInheritanceAction : ModelAddActionBase
  {
    public AddInheritanceAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Add Inheritance..."; } }

    protected override bool InternalExecute(Controller controller)
    {
      Inheritance inheritance = Services.GetActionProvider(ContextModel).AddNewInheritance();
      if (inheritance == null)
        return false;
      DiagramUtils.CheckInheritanceVisibility(controllerService.Diagram, inheritance);
      return true;
    }
  }
}
