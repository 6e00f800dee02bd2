using Devart.Diagram;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper
{
  // Shared steps of the diagram actions that act on the model behind a controller.
  internal static class ModelActions
  {
    public static DiagramSyncService GetSyncService(ControllerService controllerService)
    {
      return controllerService.Diagram.GetService<DiagramSyncService>();
    }

    public static object GetDomainObject(ControllerService controllerService, Controller controller)
    {
      DiagramSyncService syncService = GetSyncService(controllerService);
      // A null controller or a missing sync service gives null rather than an exception, and
      // callers read null as "no model".
      return controller == null || syncService == null ? null : syncService.GetDomainModel(controller.Model);
    }

    // Tells the model's other views (model explorer, properties) that the element was selected on
    // this diagram.
    public static void SelectInModel(ControllerService controllerService, ModelObjectBase element)
    {
      ModelDiagramSyncService syncService = GetSyncService(controllerService) as ModelDiagramSyncService;
      // Nothing is sent while the sync service is itself applying a selection, so that a selection
      // being applied to the diagram is not passed back to the model.
      if (element != null && element.Model != null && (syncService == null || !syncService.IsApplyingSelection))
        Services.GetSelectionService(element.Model).SelectObject(syncService, element);
    }

    // The model the controller's element belongs to (the diagram's own model for its root).
    public static ContextModel GetContextModel(ControllerService controllerService, Controller controller)
    {
      object domainObject = GetDomainObject(controllerService, controller);
      // The diagram's root maps to the ContextModel itself; any other element maps to its Model.
      // Anything else, or null, gives null.
      ContextModel model = domainObject as ContextModel;
      if (model != null)
        return model;
      ModelObjectBase element = domainObject as ModelObjectBase;
      return element != null ? element.Model : null;
    }
  }

  // An action run on a controller of type T (by default the primary selection) with the model,
  // its action provider and its dialog provider.
  internal abstract class ModelActionBase<T> : Action where T : Controller
  {
    protected ModelActionBase(ControllerService controllerService) : base(controllerService) { }

    public override bool IsEnabled(Controller controller)
    {
      // The cast in InternalExecute depends on this check having accepted the controller as a T
      // with a model.
      return controller is T && ModelActions.GetContextModel(controllerService, controller) != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      ContextModel model = ModelActions.GetContextModel(controllerService, controller);
      return AddProperty((T)controller, model, Services.GetActionProvider(model), Services.GetDialogProvider(model));
    }

    protected abstract bool AddProperty(T controller, ContextModel contextModel, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider);
  }

  /// <summary>
  /// An action of type T whose Name is whatever GetCaption returns each time Name is read.
  /// </summary>
  internal abstract class PrimarySelectionAction<T> : Action where T : Controller
  {
    protected PrimarySelectionAction(ControllerService controllerService) : base(controllerService) { }

    public abstract string GetCaption();

    public override string Name
    {
      get { return GetCaption(); }
    }

    public override bool IsEnabled(Controller controller)
    {
      return controller is T && ModelActions.GetContextModel(controllerService, controller) != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      ContextModel model = ModelActions.GetContextModel(controllerService, controller);
      return Apply((T)controller, model, Services.GetActionProvider(model), Services.GetDialogProvider(model));
    }

    protected abstract bool Apply(T controller, ContextModel context, ModelActionProvider modelProvider, ModelDialogProvider dialogProvider);
  }

  /// <summary>
  /// Like ModelActionBase, but it hands the T controller to AddEnumMember as the container.
  /// </summary>
  internal abstract class ContextAction<T> : Action where T : Controller
  {
    protected ContextAction(ControllerService controllerService) : base(controllerService) { }

    public override bool IsEnabled(Controller controller)
    {
      return controller is T && ModelActions.GetContextModel(controllerService, controller) != null;
    }

    protected override bool InternalExecute(Controller controller)
    {
      ContextModel model = ModelActions.GetContextModel(controllerService, controller);
      return AddEnumMember((T)controller, model, Services.GetActionProvider(model), Services.GetDialogProvider(model));
    }

    protected abstract bool AddEnumMember(T container, ContextModel context, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider);
  }
}
