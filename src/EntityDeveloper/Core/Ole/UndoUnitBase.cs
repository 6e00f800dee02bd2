namespace Devart.Ole.UndoManager
{
  // One undoable step. Do runs the step; the changes it makes are recorded by the manager as the
  // opposite (redo or undo) step.
  public abstract class UndoUnitBase : IOleUndoUnit
  {
    private UndoState unitState = UndoState.Undo;

    public abstract string Name { get; }

    public UndoState UnitState
    {
      get { return unitState; }
    }

    protected void SetUnitState(UndoState state)
    {
      unitState = state;
    }

    public virtual int Do(IOleUndoManager undoManager)
    {
      DoActionInternal(undoManager);
      return 0;
    }

    protected abstract void DoActionInternal(IOleUndoManager undoManager);
  }
}
