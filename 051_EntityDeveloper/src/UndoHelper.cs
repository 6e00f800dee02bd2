/*
 * Runs a delegate as one undoable step through the shared NotificationMediator, which must be
 * assigned before either overload is called. Outside a transaction it starts one, then commits or
 * rolls back according to the delegate's result. Inside a transaction it joins the outer one, or,
 * when forced, opens a nested ParentUndoUnit.
 */
using System;
using Devart.Ole.UndoManager;
using Devart.ObjectModel;

namespace EntityDeveloper
{
  public static class UndoHelper
  {
	private static NotificationMediator notificationMediator;

	public static NotificationMediator NotificationMediator
	{
	  get { return notificationMediator; }
	  set { notificationMediator = value; }
	}

	public static bool ExecuteInTransaction(string description, BoolMethodInvoker methodInvoker)
	{
	  return ExecuteInTransaction(description, false, methodInvoker);
	}

	public static bool ExecuteInTransaction(string description, bool forceTransaction, BoolMethodInvoker methodInvoker)
	{
	  IOleParentUndoUnit puu = null;
	  bool transaction = false;

	  if (UndoHelper.NotificationMediator.IsInTransaction)
	  {
		if (forceTransaction)
		{
		  puu = new ParentUndoUnit(UASFLAGS.UAS_NORMAL, description);
		  // A nonzero HRESULT from Open stops the call before the delegate runs.
		  int hr = UndoHelper.NotificationMediator.UndoManager.Open(puu);
		  if (hr != 0)
			throw new InvalidOperationException("Unable start undo transaction");
		}
	  }
	  else
	  {
		UndoHelper.NotificationMediator.StartTransaction(description);
		transaction = true;
	  }
	  bool result = false;
	  try
	  {
		// If the delegate throws, result stays false, so the finally block closes the unit or
		// rolls back before the exception propagates.
		result = methodInvoker();
	  }
	  finally
	  {
		if (puu != null)
		  UndoHelper.NotificationMediator.UndoManager.Close(puu, result);
		else if (transaction)
		{
		  if (result)
			UndoHelper.NotificationMediator.Commit();
		  else
			UndoHelper.NotificationMediator.Rollback();
		}
	  }

	  return result;
	}
  }
}
