namespace Devart.Diagram
{
  // A comment box attached to a shape through a port on it.
  public class EditableCommentModel : Model, ILinkableModel
  {
    private string text = "";

    public EditableCommentModel() { Port = new PortModel(); }

    public string Text { get { return text; } set { Set(ref text, value ?? "", "Text"); } }
    public PortModel Port { get; }
    public IModel Target { get; set; }
  }
}
