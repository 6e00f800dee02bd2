namespace Devart.Diagram
{
  // A model whose body can be folded so that only its fixed-height header shows.
  public interface ICollapsableModel : IModel
  {
    bool IsCollapsed { get; set; }
    Dimension FixedHeight { get; set; }
  }
}
