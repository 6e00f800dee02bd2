namespace Devart.Shell
{
  // The hosted shell's text editor service (025) makes its editors as objects; the shell's contract hands
  // them out as text editors.
  public partial class TextEditorService
  {
    ITextEditor ITextEditorService.CreateEditor(TextEditorType editorType)
    {
      return CreateEditor(editorType) as ITextEditor;
    }
  }
}
