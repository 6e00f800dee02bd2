namespace Devart.Shell.Controls
{
  // A control a record navigator moves through: the number of records and the current one.
  public interface INavigatableControl
  {
    int RecordCount { get; }
    int Position { get; }
  }
}
