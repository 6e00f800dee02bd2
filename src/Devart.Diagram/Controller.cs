using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Diagram
{
  public enum ControllerState
  {
    Highlighted,
    Pressed
  }

  // Binds one view model to its shape: builds the shape, refills it when the model changes and
  // runs commands through its command handlers.
  public class Controller : TreeItem<Controller, Controller>
  {
    private IShape shape;
    private readonly List<Type> additionalActions = new List<Type>();
    private readonly HashSet<ControllerState> states = new HashSet<ControllerState>();
    private bool initialized;

    public Controller(ControllerService controllerService) : this(controllerService, null) { }

    public Controller(ControllerService controllerService, IModel model)
    {
      ControllerService = controllerService;
      Model = model;
      CommandHandlers = new CommandHandlerCollection();
    }

    public ControllerService ControllerService { get; }
    public IModel Model { get; }
    public CommandHandlerCollection CommandHandlers { get; }
    public IList<Type> AdditionalActions { get { return additionalActions; } }
    public bool IsMouseOver { get; internal set; }

    public IShape Shape
    {
      get
      {
        // Created lazily and only once.
        if (shape == null) shape = CreateShape();
        return shape;
      }
    }

    public bool IsFocused { get { return ControllerService.SelectionService.FocusedController == this; } }
    public bool IsSelected { get { return ControllerService.SelectionService.IsSelected(this); } }
    internal bool IsMouseOverTree { get { for (var c = this; c != null; c = c.Parent) if (c.IsMouseOver) return true; return false; } }
    internal bool IsSelectedTree { get { for (var c = this; c != null; c = c.Parent) if (c.IsSelected) return true; return false; } }

    public void RegisterAdditionalActions(params Type[] actions)
    {
      foreach (var t in actions)
        if (!additionalActions.Contains(t)) additionalActions.Add(t);
    }

    public virtual void Init()
    {
      // Init runs once; later calls do nothing.
      if (initialized) return;
      initialized = true;
      // Reading Shape builds it now, before handlers are registered and before the first Refresh.
      var s = Shape;
      RegisterCommandHandlers();
      // Only controllers with a model listen for changes and enter the service's model map.
      // Dispose undoes both.
      if (Model != null)
      {
        Model.Changed += ModelChanged;
        ControllerService.Register(this);
      }
      Refresh(false);
      OnInitialized();
    }

    protected virtual void OnInitialized() { }
    protected virtual void OnFinishing() { }

    protected virtual IShape CreateShape() { return new PanelShape(ControllerService.ViewService, this); }

    protected virtual void RegisterCommandHandlers()
    {
      var types = SupportedCommands();
      if (types != null && types.Length > 0)
      {
        var h = new AnonymousCommandHandler(this, ControllerService, types, null);
        h.CommandExecute += ExecuteCommand;
        h.CommandValidate += ValidateCommand;
        CommandHandlers.Add(h);
      }
    }

    public virtual Type[] SupportedCommands() { return null; }
    protected virtual void ExecuteCommand(object sender, CommandExecuteEventArgs e) { e.Result = false; }
    protected virtual void ValidateCommand(object sender, CommandValidateEventArgs e) { }

    // Places a child controller's shape into the host shape; used by controllers that build
    // inner controllers (text boxes, buttons) inside their own shape.
    public void SetHostShape(IShape host)
    {
      host.AddChild(Shape);
    }

    protected virtual void FillShape(IShape shapeToFill)
    {
      // Only this controller's own shape takes the model's location and size. The update is
      // batched between BeginUpdate and EndUpdate.
      if (Model != null && shapeToFill == Shape)
      {
        shapeToFill.BeginUpdate();
        shapeToFill.Location = Model.Location;
        shapeToFill.Size = Model.Size;
        shapeToFill.EndUpdate();
      }
    }

    public void Refresh() { Refresh(false); }

    public void Refresh(bool withChildren)
    {
      FillShape(Shape);
      if (withChildren)
        foreach (var c in Children.ToArray()) c.Refresh(true);
      Shape.Invalidate();
    }

    protected virtual void ModelChanged(object sender, ModelChangeEventArgs e)
    {
      // A Children change first syncs the child controllers, then this shape is refilled.
      if (e.Changes.GetChange("Children") != null) ControllerService.SyncChildren(this);
      Refresh(false);
    }

    public virtual bool IsCommandSupported(Command command)
    {
      var handlers = CommandHandlers.GetHandlers(command.GetType());
      // No handler means unsupported. A required handler that rejects vetoes the command;
      // otherwise one accepting handler is enough.
      if (handlers.Length == 0) return false;
      bool any = false;
      foreach (var h in handlers)
      {
        bool ok = h.IsCommandSupported(command);
        if (!ok && h.IsRequired) return false;
        any |= ok;
      }
      return any;
    }

    public virtual bool Execute(Command command)
    {
      if (!IsCommandSupported(command)) return false;
      bool result = false;
      foreach (var h in CommandHandlers.GetHandlers(command.GetType()))
        if (h.IsCommandSupported(command)) result |= h.Execute(command);
      return result;
    }

    public virtual InteractionHandler GetInteractionHandler(Command command)
    {
      // By default the nearest ancestor that overrides this decides. At the root the answer is
      // null.
      return Parent != null ? Parent.GetInteractionHandler(command) : null;
    }

    public virtual IShape CreateResponse(Response response) { return null; }

    public virtual Controller[] GetTabList(bool withSubChildren)
    {
      // A leaf returns null, not an empty array.
      if (Children.Count == 0) return null;
      var list = new List<Controller>();
      foreach (var c in Children)
      {
        list.Add(c);
        // Depth-first order: each child is followed by its own descendants.
        if (withSubChildren)
        {
          var sub = c.GetTabList(true);
          if (sub != null) list.AddRange(sub);
        }
      }
      return list.ToArray();
    }

    public virtual bool CanSelect(SelectFlags selectFlags) { return Model != null && Model.Enabled; }

    public virtual Type GetKeyboardHandlerType() { return null; }

    public bool GetState(ControllerState state) { return states.Contains(state); }

    public void SetState(ControllerState state, bool on)
    {
      // Refreshes only when the state actually changed.
      if (on ? states.Add(state) : states.Remove(state)) Refresh(false);
    }

    // Adds a child controller's shape to this controller's shape tree.
    protected internal virtual void AddChildShape(Controller childController)
    {
      Shape.AddChild(childController.Shape);
    }

    protected internal virtual void Dispose()
    {
      // Unhooks from the model first, then disposes the children before this shape leaves its
      // parent.
      OnFinishing();
      if (Model != null) Model.Changed -= ModelChanged;
      foreach (var c in Children.ToArray()) c.Dispose();
      if (shape != null && shape.Parent != null) shape.Parent.RemoveChild(shape);
      // Unregister keeps the map entry if another controller now owns the model.
      ControllerService.Unregister(this);
      Parent = null;
    }
  }
}
