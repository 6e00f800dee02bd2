namespace Devart.Ole.UndoManager
{
  // The undo and redo stacks of an undo manager, for the Undo/Redo commands and their drop-down
  // lists. UndoTo(null) and RedoTo(null) take back or redo the most recent unit only; with a unit
  // they go down the stack up to and including it.
  public interface IOleUndoHistory
  {
    int GetLastUndoDescription(out string description);

    int GetLastRedoDescription(out string description);

    int UndoTo(IOleUndoUnit unit);

    int RedoTo(IOleUndoUnit unit);

    int EnumUndoable(out IEnumOleUndoUnits units);

    int EnumRedoable(out IEnumOleUndoUnits units);
  }

  // The history calls on an IOleUndoManager; the manager in use implements IOleUndoHistory.
  public static class OleUndoManagerHistory
  {
    public static int GetLastUndoDescription(this IOleUndoManager manager, out string description)
    {
      return ((IOleUndoHistory)manager).GetLastUndoDescription(out description);
    }

    public static int GetLastRedoDescription(this IOleUndoManager manager, out string description)
    {
      return ((IOleUndoHistory)manager).GetLastRedoDescription(out description);
    }

    public static int UndoTo(this IOleUndoManager manager, IOleUndoUnit unit)
    {
      return ((IOleUndoHistory)manager).UndoTo(unit);
    }

    public static int RedoTo(this IOleUndoManager manager, IOleUndoUnit unit)
    {
      return ((IOleUndoHistory)manager).RedoTo(unit);
    }

    public static int EnumUndoable(this IOleUndoManager manager, out IEnumOleUndoUnits units)
    {
      return ((IOleUndoHistory)manager).EnumUndoable(out units);
    }

    public static int EnumRedoable(this IOleUndoManager manager, out IEnumOleUndoUnits units)
    {
      return ((IOleUndoHistory)manager).EnumRedoable(out units);
    }
  }
}
