namespace Devart.Diagram
{
  public interface IInlineEditorController
  {
    void BeginEdit();
    void EndEdit(bool cancel);
  }
}
