using System.Windows.Forms;

namespace Devart.Diagram
{
  // Handles keys that the focused controller's command handlers left unhandled.
  public abstract class KeyboardHandler
  {
    protected KeyboardHandler(Controller controller, ControllerService controllerService)
    {
      Controller = controller;
      ControllerService = controllerService;
    }

    public Controller Controller { get; }
    public ControllerService ControllerService { get; }

    public virtual void OnKeyDown(KeyEventArgs e) { }

    // Moves focus and selection to the controller and scrolls it into view.
    protected void FocusController(Controller c)
    {
      if (c == null) return;
      var sel = ControllerService.SelectionService;
      sel.BeginUpdate();
      if (c.CanSelect(SelectFlags.All)) sel.SetSelection(c);
      sel.FocusedController = c;
      sel.EndUpdate();
      ControllerService.EnsureControllerVisibility(c, false);
    }
  }
}
