namespace Devart.Diagram
{
  public interface IPortHostController
  {
    bool IsFinalPortHost();
  }
}
