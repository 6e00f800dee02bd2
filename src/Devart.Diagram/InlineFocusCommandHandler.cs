using System;

namespace Devart.Diagram
{
  // Focusing a controller that has an inline editor focuses the editor as well.
  public class InlineFocusCommandHandler : FocusCommandHandler
  {
    public InlineFocusCommandHandler(Controller controller, ControllerService controllerService) : base(controller, controllerService) { }

    public override void DisplayResponse(Command command)
    {
      base.DisplayResponse(command);
      var editable = Controller as IInlineEditableController;
      var editor = editable != null ? editable.GetInlineEditorController() as Controller : null;
      if (editor != null) editor.SetState(ControllerState.Highlighted, true);
    }

    public override void EraseResponse(Command command)
    {
      base.EraseResponse(command);
      var editable = Controller as IInlineEditableController;
      var editor = editable != null ? editable.GetInlineEditorController() as Controller : null;
      if (editor != null) editor.SetState(ControllerState.Highlighted, false);
    }
  }
}
