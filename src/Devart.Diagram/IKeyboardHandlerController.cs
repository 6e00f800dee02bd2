namespace Devart.Diagram
{
  public interface IKeyboardHandlerController
  {
    System.Type GetKeyboardHandlerType();
  }
}
