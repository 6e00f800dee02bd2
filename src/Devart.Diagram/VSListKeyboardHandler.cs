using System.Linq;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // List-style navigation as in Visual Studio's class designer: Up/Down move between siblings,
  // Home/End go to the first/last one, Left or Escape to the owner, Right into the first child.
  public class VSListKeyboardHandler : KeyboardHandler
  {
    public VSListKeyboardHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override void OnKeyDown(KeyEventArgs e)
    {
      var parent = Controller.Parent;
      var siblings = parent == null ? new Controller[0] : parent.Children.Where(c => c.Model != null && c.CanSelect(SelectFlags.All)).ToArray();
      int i = System.Array.IndexOf(siblings, Controller);
      Controller target = null;
      switch (e.KeyCode)
      {
        case Keys.Up: if (i > 0) target = siblings[i - 1]; break;
        case Keys.Down: if (i >= 0 && i < siblings.Length - 1) target = siblings[i + 1]; break;
        case Keys.Home: if (siblings.Length > 0) target = siblings[0]; break;
        case Keys.End: if (siblings.Length > 0) target = siblings[siblings.Length - 1]; break;
        case Keys.Left:
        case Keys.Escape:
          if (parent != null && parent != ControllerService.RootController) target = parent;
          break;
        case Keys.Right:
          target = Controller.Children.FirstOrDefault(c => c.Model != null && c.CanSelect(SelectFlags.All));
          break;
      }
      if (target == null) return;
      FocusController(target);
      e.Handled = true;
    }
  }
}
