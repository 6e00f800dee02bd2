namespace Devart.Diagram
{
  // Starts in-place editing of the controller's text (its inline editor), optionally replacing the
  // text by what the user began typing.
  public class EditAction : Action
  {
    public EditAction(ControllerService controllerService) : base(controllerService) { }

    public override string Name { get { return "Edit"; } }

    public static IInlineEditorController GetEditor(Controller controller)
    {
      var editable = controller as IInlineEditableController;
      // An editable controller supplies its editor. Otherwise the controller itself may be the
      // editor.
      return editable != null ? editable.GetInlineEditorController() : controller as IInlineEditorController;
    }

    public override bool IsEnabled(Controller controller) { return controller != null && GetEditor(controller) != null; }

    protected override bool InternalExecute(Controller controller) { return Execute(controller, null); }

    public bool Execute(Controller controller, string initialText)
    {
      // IsEnabled is checked again because this overload can be called directly, without
      // Action.Execute and its undo transaction.
      var editor = IsEnabled(controller) ? GetEditor(controller) : null;
      if (editor == null) return false;
      var box = editor as TextBoxController;
      // Only a TextBoxController takes the initial text. Other editors start with theirs
      // unchanged.
      if (box != null) box.BeginEdit(initialText); else editor.BeginEdit();
      return true;
    }
  }
}
