using System;
using Devart.ObjectModel;
using Devart.Ole.UndoManager;

namespace EntityDeveloper
{
  // Undo transactions of one model, on top of the model's notification mediator.
  public class UndoHelper : ModelService
  {
    private NotificationMediator notificationMediator;

    // The model's change services follow its edits through the mediator.
    public NotificationMediator NotificationMediator
    {
      get { return notificationMediator; }
      set
      {
        notificationMediator = value;
        if (value == null)
          return;
        value.AddListener(Services.GetModelSynchronizationService(Model));
        ModelMappingSyncService mappingSync = Services.GetModelMappingSyncService(Model);
        if (mappingSync != null)
          value.AddListener(mappingSync);
      }
    }

    // Runs methodInvoker as one undo step; inside an open transaction it joins it, or opens a
    // nested group when forceTransaction is set. The step is kept only when the invoker returns
    // true.
    public bool ExecuteInTransaction(string description, bool forceTransaction, BoolMethodInvoker methodInvoker)
    {
      // A model not yet open in a project (the one the create wizard builds) has no undo history:
      // its edits just run.
      if (NotificationMediator == null)
        return methodInvoker();
      IOleParentUndoUnit unit = null;
      bool own = false;
      if (NotificationMediator.IsInTransaction)
      {
        if (forceTransaction)
          unit = StartTransaction(description);
      }
      else
      {
        NotificationMediator.StartTransaction(description);
        own = true;
      }
      bool result = false;
      try
      {
        result = methodInvoker();
      }
      finally
      {
        if (unit != null)
        {
          if (result) Commit(unit); else Rollback(unit);
        }
        else if (own)
        {
          if (result) NotificationMediator.Commit(); else NotificationMediator.Rollback();
        }
      }
      return result;
    }

    public bool ExecuteInTransaction(string description, BoolMethodInvoker methodInvoker)
    {
      return ExecuteInTransaction(description, false, methodInvoker);
    }

    public IOleParentUndoUnit StartTransaction(string description)
    {
      ParentUndoUnit unit = new ParentUndoUnit(UASFLAGS.UAS_NORMAL, description);
      if (NotificationMediator.UndoManager.Open(unit) != 0)
        throw new InvalidOperationException("Unable start undo transaction");
      return unit;
    }

    public void Commit(IOleParentUndoUnit unit)
    {
      NotificationMediator.UndoManager.Close(unit, true);
    }

    // Undoes what was recorded in the group, then drops it.
    public void Rollback(IOleParentUndoUnit unit)
    {
      NotificationMediator.UndoManager.Close(unit, false);
      unit.Do(null);
    }
  }
}
