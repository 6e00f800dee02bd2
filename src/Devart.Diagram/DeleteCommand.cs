namespace Devart.Diagram
{
  /// <summary>
  /// Carries no data; the handler deletes its own controller's model.
  /// </summary>
  public class DeleteCommand : Command { }
}
