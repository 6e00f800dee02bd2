using System.Collections.Generic;

namespace Devart.Ole.UndoManager
{
  // A group of units undone as one: children run in reverse order inside the opposite group,
  // which the manager then keeps for the way back.
  public class ParentUndoUnit : UndoUnitBase, IOleParentUndoUnit
  {
    private string name;
    private readonly UASFLAGS flags;
    protected readonly List<IOleUndoUnit> childUnits = new List<IOleUndoUnit>();
    private IOleParentUndoUnit openChild;

    public ParentUndoUnit(UASFLAGS flags, string name)
    {
      this.flags = flags;
      this.name = name;
    }

    public override string Name
    {
      get { return name; }
    }

    public void SetName(string name)
    {
      this.name = name;
    }

    public int ChildCount
    {
      get { return childUnits.Count; }
    }

    protected virtual ParentUndoUnit CreateParentUndoUnit()
    {
      ParentUndoUnit unit = new ParentUndoUnit(flags, name);
      // The reverse unit takes the opposite state: undoing builds a redo unit, and redoing builds
      // an undo unit.
      unit.SetUnitState(UnitState == UndoState.Undo ? UndoState.Redo : UndoState.Undo);
      return unit;
    }

    public override int Do(IOleUndoManager undoManager)
    {
      ParentUndoUnit reverse = null;
      if (undoManager != null)
      {
        reverse = CreateParentUndoUnit();
        // Opened before the children run, so the units they add while running collect into it.
        undoManager.Open(reverse);
      }
      int hr = 0;
      try
      {
        DoActionInternal(undoManager);
      }
      catch
      {
        // Any exception leaves a nonzero result. The reverse unit is then closed without commit
        // and dropped before the exception continues.
        hr = -2147467259;
        throw;
      }
      finally
      {
        if (reverse != null)
          undoManager.Close(reverse, hr == 0 && reverse.ChildCount > 0);
      }
      return hr;
    }

    protected override void DoActionInternal(IOleUndoManager undoManager)
    {
      // Children run last to first, so the most recent change is reversed first.
      for (int i = childUnits.Count - 1; i >= 0; i--)
      {
        int hr = childUnits[i].Do(undoManager);
        if (hr != 0)
          throw new System.InvalidOperationException("Undo unit failed: " + childUnits[i].Name);
      }
    }

    public int Open(IOleParentUndoUnit parentUnit)
    {
      // Opens nest: a new unit goes to the innermost open child.
      if (openChild != null)
        return openChild.Open(parentUnit);
      openChild = parentUnit;
      return 0;
    }

    public int Close(IOleParentUndoUnit parentUnit, bool commit)
    {
      // Nonzero when no child is open.
      if (openChild == null)
        return 1;
      if (openChild != parentUnit)
        return openChild.Close(parentUnit, commit);
      openChild = null;
      // Without commit, the closed unit is dropped.
      if (commit)
        childUnits.Add(parentUnit);
      return 0;
    }

    public void Add(IOleUndoUnit unit)
    {
      if (openChild != null)
        openChild.Add(unit);
      else
        childUnits.Add(unit);
    }
  }
}
