namespace Devart.Ole.UndoManager
{
  /// <summary>
  /// A unit built while undoing is marked Redo, and one built while redoing is marked Undo.
  /// </summary>
  public enum UndoState
  {
    Undo,
    Redo
  }

  public enum UASFLAGS
  {
    UAS_NORMAL = 0,
    UAS_BLOCKED = 1,
    UAS_NOPARENTENABLE = 2
  }
}
