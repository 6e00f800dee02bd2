namespace Devart.Diagram
{
  // The top model of a diagram; its children are the shapes and links on the sheet.
  public interface IRootModel : IModel
  {
  }
}
