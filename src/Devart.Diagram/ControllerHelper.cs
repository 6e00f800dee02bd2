using System;

namespace Devart.Diagram
{
  public static class ControllerHelper
  {
    // The keyboard handler of the nearest controller (itself or an ancestor) that names one.
    public static KeyboardHandler GetKeyboardHandler(Controller controller, ControllerService controllerService)
    {
      for (var c = controller; c != null; c = c.Parent)
      {
        var k = c as IKeyboardHandlerController;
        Type t = k != null ? k.GetKeyboardHandlerType() : c.GetKeyboardHandlerType();
        if (t != null) return (KeyboardHandler)Activator.CreateInstance(t, controller, controllerService);
      }
      return new VSListKeyboardHandler(controller, controllerService);
    }
  }
}
