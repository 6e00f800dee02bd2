namespace Devart.Diagram
{
  public interface IInlineEditableController
  {
    IInlineEditorController GetInlineEditorController();
  }
}
