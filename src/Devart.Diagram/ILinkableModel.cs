namespace Devart.Diagram
{
  // A model that links may start or end at.
  public interface ILinkableModel : IModel
  {
  }
}
