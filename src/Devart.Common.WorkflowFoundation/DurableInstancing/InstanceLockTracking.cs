using System;
using System.Transactions;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  // The database lock one instance handle holds (the handle's user context). When the handle is freed while
  // it still holds the lock, the store unlocks the instance in the database; a lock taken in a transaction
  // that then aborts was never held.
  public class InstanceLockTracking
  {
    private readonly DbInstanceStore store;
    private readonly object thisLock = new object();
    private Guid instanceId;
    private long instanceVersion;
    private bool isBound;
    private bool handleFreed;

    public InstanceLockTracking(DbInstanceStore store)
    {
      this.store = store;
    }

    public void TrackStoreLock(Guid instanceId, long instanceVersion, Transaction transaction)
    {
      lock (thisLock)
      {
        this.instanceId = instanceId;
        this.instanceVersion = instanceVersion;
        isBound = true;
      }
      if (transaction != null)
        transaction.TransactionCompleted += (sender, e) =>
        {
          if (e.Transaction.TransactionInformation.Status == TransactionStatus.Aborted)
            lock (thisLock)
              isBound = false;
        };
    }

    public void TrackStoreUnlock(Transaction transaction)
    {
      lock (thisLock)
        isBound = false;
    }

    public void HandleFreed()
    {
      lock (thisLock)
      {
        if (handleFreed)
          return;
        handleFreed = true;
        if (!isBound)
          return;
        isBound = false;
      }
      store.BeginStoreCommand(new UnlockInstanceCommand(instanceId, store.StoreLock.SurrogateLockOwnerId, instanceVersion));
    }
  }
}
