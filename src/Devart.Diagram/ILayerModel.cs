namespace Devart.Diagram
{
  // A drawing layer with its own snapping grid.
  public interface ILayerModel : IModel
  {
    bool GridEnabled { get; set; }
    Dimension GridSize { get; set; }
  }
}
