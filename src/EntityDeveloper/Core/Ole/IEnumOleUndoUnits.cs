namespace Devart.Ole.UndoManager
{
  // Walks the units of an undo or redo stack, most recent first.
  public interface IEnumOleUndoUnits
  {
    int Next(int count, IOleUndoUnit[] units, out int fetched);
  }
}
