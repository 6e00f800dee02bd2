/*
 * Wraps a parent undo unit so that replaying it raises Started before its children run, then
 * Committed or Rolledbacked afterwards, letting NotificationMediator suspend list undo recording
 * and bracket notifications. Committed fires when Do receives an undo manager and Rolledbacked
 * when it receives null; either fires even if base.Do throws.
 */
using System;
using System.Collections.Generic;
using Devart.Ole.UndoManager;
using System.Collections;

namespace Devart.ObjectModel
{
  public class ObservableTransaction : ParentUndoUnit
  {
    private event EventHandler started;
    private event EventHandler committed;
    private event EventHandler rolledbacked;
    /// <summary>
    /// True only for transactions created without a name; for any other transaction, SetName leaves
    /// the name as it is.
    /// </summary>
    private readonly bool canRename;

    public void SetName(string name)
    {
      if (canRename)
        base.SetName(name);
    }

    public event EventHandler Started
    {
      add { this.started += value; }
      remove { this.started -= value; }
    }

    public event EventHandler Committed
    {
      add { this.committed += value; }
      remove { this.committed -= value; }
    }

    public event EventHandler Rolledbacked
    {
      add { this.rolledbacked += value; }
      remove { this.rolledbacked -= value; }
    }

    public ObservableTransaction(string name) :
      this(name, UndoState.Undo)
    { 
    }

    private ObservableTransaction(string name, UndoState unitState)
      : base(0, name)
    {
      canRename = name == null;
      SetUnitState(unitState);
    }

    public override int Do(IOleUndoManager undoManager)
    {
      if (this.started != null)
        this.started(this, System.EventArgs.Empty);

      try
      {
        return base.Do(undoManager);
      }
      finally
      {
        if (undoManager != null)
        {
          if (this.committed != null)
            this.committed(this, System.EventArgs.Empty);
        }
        else
          if (this.rolledbacked != null)
            this.rolledbacked(this, System.EventArgs.Empty);
      }
    }

    /// <summary>
    /// Returns 1 with an enumerator over the child units when there are any; otherwise it returns
    /// -1 with a null enumerator.
    /// </summary>
    public int EnumChildren(out IEnumerator enumerator)
    {
      if (childUnits.Count > 0)
      {	
        enumerator = childUnits.GetEnumerator();
        return 1;
      }
      
      enumerator = null;
      return -1;
    }

    /// <summary>
    /// Builds the unit for the opposite direction (Undo becomes Redo and back) under the same name,
    /// copying the handlers so the next replay notifies the same subscribers.
    /// </summary>
    protected override ParentUndoUnit CreateParentUndoUnit()
    {
      return new ObservableTransaction(this.Name, 
        UnitState == UndoState.Undo ? UndoState.Redo : UndoState.Undo)
      {
        started = started,
        committed = committed,
        rolledbacked = rolledbacked
      };
    }
  }

}
