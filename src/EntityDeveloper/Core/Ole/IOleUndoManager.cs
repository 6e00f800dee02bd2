namespace Devart.Ole.UndoManager
{
  public interface IOleUndoManager
  {
    /// <summary>
    /// Open and Close bracket a group; units added in between go into that group.
    /// </summary>
    int Open(IOleParentUndoUnit parentUnit);

    int Close(IOleParentUndoUnit parentUnit, bool commit);

    void Add(IOleUndoUnit unit);
  }
}
