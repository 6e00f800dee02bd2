namespace Devart.Ole.UndoManager
{
  public interface IOleUndoUnit
  {
    string Name { get; }

    /// <summary>
    /// 0 means success; ParentUndoUnit treats any other value as failure.
    /// </summary>
    int Do(IOleUndoManager undoManager);

    int GetDescription(out string description);
  }
}
