using System;
using System.Collections.Generic;

namespace Devart.Diagram
{
  // Creates each action type once per controller service and runs it.
  public class ActionService
  {
    private readonly ControllerService controllerService;
    private readonly Dictionary<Type, Action> actions = new Dictionary<Type, Action>();

    public ActionService(ControllerService controllerService) { this.controllerService = controllerService; }

    public Action GetAction(Type actionType)
    {
      Action a;
      // Each type is created once and reused. It needs a constructor taking a ControllerService,
      // or Activator.CreateInstance throws.
      if (!actions.TryGetValue(actionType, out a))
        actions[actionType] = a = (Action)Activator.CreateInstance(actionType, controllerService);
      return a;
    }

    public T GetAction<T>() where T : Action { return (T)GetAction(typeof(T)); }
    public bool ExecuteAction<T>() where T : Action { return GetAction<T>().Execute(); }
    public bool ExecuteAction<T>(Controller controller) where T : Action { return GetAction<T>().Execute(controller); }
  }
}
