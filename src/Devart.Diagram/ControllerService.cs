using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Diagram
{
  // Creates a controller per view model (by registered model type), keeps the model-to-controller
  // map and the controller tree in step with the model tree.
  public class ControllerService : ServiceProviderBase
  {
    private readonly Dictionary<Type, Type> controllerTypes = new Dictionary<Type, Type>();
    private readonly Dictionary<IModel, Controller> controllers = new Dictionary<IModel, Controller>();
    private int updateCount;

    public ControllerService(Diagram diagram)
    {
      Diagram = diagram;
      ViewService = new ViewService(diagram);
      SelectionService = new SelectionService(this);
      InteractionService = new InteractionService(this);
      LayoutService = new LayoutService(this);
      AddService(LayoutService);
      AddService(ViewService);
      AddService(SelectionService);
      AddService(InteractionService);
    }

    public Diagram Diagram { get; }
    public ViewService ViewService { get; }
    public SelectionService SelectionService { get; }
    public InteractionService InteractionService { get; }
    public LayoutService LayoutService { get; }
    public ModelService ModelService { get { return Diagram.ModelService; } }
    public DiagramOptions Options { get { return Diagram.Options; } }
    public MeasureConverter MeasureConverter { get { return ViewService.MeasureConverter; } }
    public Controller RootController { get; private set; }
    public bool IsUpdating { get { return updateCount > 0; } }

    public void RegisterController(Type modelType, Type controllerType) { controllerTypes[modelType] = controllerType; }

    public Controller GetControllerForModel(IModel model)
    {
      Controller c;
      // A null model gives null instead of a dictionary lookup on null.
      return model != null && controllers.TryGetValue(model, out c) ? c : null;
    }

    public IEnumerable<Controller> Controllers { get { return controllers.Values; } }

    internal void Register(Controller c)
    {
      // A second controller for the same model replaces the first in the map.
      controllers[c.Model] = c;
      // Every change to a registered model is recorded for undo.
      c.Model.Changed += RecordUndo;
    }

    private void RecordUndo(object sender, ModelChangeEventArgs e)
    {
      foreach (var change in e.Changes) Diagram.UndoService.Record(e.Model, change);
    }
    internal void Unregister(Controller c)
    {
      // Only the controller the map holds for the model is removed, so disposing a replaced
      // controller leaves its successor registered.
      if (c.Model == null || GetControllerForModel(c.Model) != c) return;
      c.Model.Changed -= RecordUndo;
      controllers.Remove(c.Model);
    }

    public virtual Controller CreateController(IModel model)
    {
      // Walks up the model type's base classes, so an unregistered type uses its nearest
      // registered ancestor's controller. That controller type needs a (ControllerService, model)
      // constructor.
      for (Type t = model.GetType(); t != null; t = t.BaseType)
      {
        Type ct;
        if (controllerTypes.TryGetValue(t, out ct))
          return (Controller)Activator.CreateInstance(ct, this, model);
      }
      return null;
    }

    public void SetRootModel(IModel root)
    {
      // The old tree is disposed and the selection cleared before the new tree is built.
      if (RootController != null) RootController.Dispose();
      SelectionService.Clear();
      RootController = root == null ? null : Build(root, null);
      // Links are refreshed only after the whole tree is built, when controllers exist for every
      // model.
      foreach (var link in controllers.Values.OfType<LinkController>().ToArray()) link.Refresh();
      ViewService.Invalidate();
    }

    private Controller Build(IModel model, Controller parent)
    {
      var c = CreateController(model);
      // A model with no registered controller type is skipped together with all its descendants.
      if (c == null) return null;
      c.Parent = parent;
      c.Init();
      // Init runs before the shape is attached, and child controllers are built after it.
      if (parent != null) parent.AddChildShape(c);
      foreach (var child in model.Children.ToArray()) Build(child, c);
      return c;
    }

    // Adds controllers for new child models and drops those whose model left.
    internal void SyncChildren(Controller c)
    {
      // Removals run first, then additions. A model that already has a controller anywhere is not
      // rebuilt.
      foreach (var child in c.Children.ToArray())
        if (child.Model != null && !c.Model.Children.Contains(child.Model)) { SelectionService.Remove(child); child.Dispose(); }
      foreach (var m in c.Model.Children.ToArray())
        if (GetControllerForModel(m) == null) Build(m, c);
      ViewService.Invalidate();
    }

    // Scrolls the view so the controller's shape is visible (centred when asked).
    public void EnsureControllerVisibility(Controller controller, bool center)
    {
      if (controller != null) Diagram.EnsureVisible(controller.Shape.SelectBounds, center);
    }

    public void BeginUpdate() { updateCount++; }

    public void EndUpdate()
    {
      // Surplus EndUpdate calls are ignored; only the outermost one refreshes the whole tree.
      if (updateCount > 0 && --updateCount == 0)
      {
        if (RootController != null) RootController.Refresh(true);
        ViewService.Invalidate();
      }
    }
  }
}
