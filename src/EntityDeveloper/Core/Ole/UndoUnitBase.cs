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

    // The text shown for the step in the undo and redo lists.
    public int GetDescription(out string description)
    {
      description = Name;
      return 0;
    }

    // Runs the step, then hands it back to the manager as the opposite step (undo becomes redo).
    public virtual int Do(IOleUndoManager undoManager)
    {
      DoActionInternal(undoManager);
      if (undoManager != null)
      {
        SetUnitState(UnitState == UndoState.Undo ? UndoState.Redo : UndoState.Undo);
        undoManager.Add(this);
      }
      return 0;
    }

    protected abstract void DoActionInternal(IOleUndoManager undoManager);
  }
}
