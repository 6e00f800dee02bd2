namespace Devart.Diagram
{
  public interface IAutoSizeController
  {
    void UpdateSize(Controller child);
  }
}
