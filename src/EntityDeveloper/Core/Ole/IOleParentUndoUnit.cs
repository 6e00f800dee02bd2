namespace Devart.Ole.UndoManager
{
  public interface IOleParentUndoUnit : IOleUndoUnit
  {
    int ChildCount { get; }

    /// <summary>
    /// Open nests a unit inside this one. Close ends it and, with commit, keeps it as a child.
    /// </summary>
    int Open(IOleParentUndoUnit parentUnit);

    int Close(IOleParentUndoUnit parentUnit, bool commit);

    void Add(IOleUndoUnit unit);
  }
}
