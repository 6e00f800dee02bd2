using System;
using System.Runtime.DurableInstancing;
using System.Threading;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  // The store's owner lock: the owner row the store made in the database, kept alive by renewing it every
  // HostLockRenewalPeriod, and the detection of runnable or activatable instances that comes with it.
  public class DbInstanceStoreLock
  {
    private readonly DbInstanceStore store;
    /// <summary>
    /// Only one holder at a time and not reentrant: a second Take on the same thread blocks. Every
    /// Take needs one Return.
    /// </summary>
    private readonly SemaphoreSlim modificationLock = new SemaphoreSlim(1, 1);
    private Timer renewalTimer;

    public DbInstanceStoreLock(DbInstanceStore store)
    {
      this.store = store;
    }

    public Guid LockOwnerId { get; private set; }
    public long SurrogateLockOwnerId { get; private set; }
    public bool IsValid { get; private set; }
    public InstanceDetectionTask InstanceDetectionTask { get; private set; }

    public void TakeModificationLock()
    {
      modificationLock.Wait();
    }

    public void ReturnModificationLock()
    {
      modificationLock.Release();
    }

    public void MarkInstanceOwnerCreated(Guid lockOwnerId, long surrogateLockOwnerId, InstanceHandle ownerHandle,
      bool detectRunnableInstances, bool detectActivatableWorkflows)
    {
      // The ids and IsValid are set before the timer and the commands start, so anything they
      // trigger sees a valid owner.
      LockOwnerId = lockOwnerId;
      SurrogateLockOwnerId = surrogateLockOwnerId;
      IsValid = true;
      // The first renewal comes after one full period, then one every period. With 30 s that is at
      // 30 s, 60 s, and so on.
      renewalTimer = new Timer(delegate { store.BeginStoreCommand(new ExtendLockCommand()); }, null,
        store.HostLockRenewalPeriod, store.HostLockRenewalPeriod);
      store.BeginStoreCommand(new RecoverInstanceLocksCommand());
      // When both flags are set, activatable detection wins; there is only ever one detection
      // task.
      if (detectActivatableWorkflows)
        InstanceDetectionTask = new InstanceDetectionTask(store, () => new DetectActivatableWorkflowsCommand());
      else if (detectRunnableInstances)
        InstanceDetectionTask = new InstanceDetectionTask(store, () => new DetectRunnableInstancesCommand());
      if (InstanceDetectionTask != null)
        InstanceDetectionTask.ResetTimer(true);
    }

    public void MarkInstanceOwnerLost(long surrogateLockOwnerId, bool hasModificationLock)
    {
      // A loss reported for another surrogate id is ignored, so a stale report cannot tear down a
      // newer owner.
      if (surrogateLockOwnerId != SurrogateLockOwnerId)
        return;
      IsValid = false;
      if (renewalTimer != null)
        renewalTimer.Dispose();
      // Cleared, so a second loss report finds nothing to dispose. A timer callback already under
      // way may still finish.
      renewalTimer = null;
      if (InstanceDetectionTask != null)
        InstanceDetectionTask.Cancel();
      InstanceDetectionTask = null;
    }
  }

  // Runs one detection command after a period (the store's RunnableInstancesDetectionPeriod unless the
  // command found when the next instance gets runnable); the command resets it when it found nothing.
  public class InstanceDetectionTask
  {
    private readonly DbInstanceStore store;
    private readonly Func<System.Runtime.DurableInstancing.InstancePersistenceCommand> createCommand;
    private readonly Timer timer;

    public InstanceDetectionTask(DbInstanceStore store, Func<System.Runtime.DurableInstancing.InstancePersistenceCommand> createCommand)
    {
      this.store = store;
      this.createCommand = createCommand;
      // Created stopped. Each ResetTimer arms a single firing, since the period is infinite.
      timer = new Timer(delegate { store.BeginStoreCommand(createCommand()); }, null, Timeout.Infinite, Timeout.Infinite);
    }

    public void ResetTimer(bool fireImmediately)
    {
      ResetTimer(fireImmediately, null);
    }

    public void ResetTimer(bool fireImmediately, TimeSpan? nextDetectionPeriod)
    {
      // The due time is capped at the detection period. Example with a 5 s period: a hint of 20 s
      // fires after 5 s, a hint of 2 s after 2 s.
      TimeSpan due = fireImmediately ? TimeSpan.Zero : nextDetectionPeriod ?? store.RunnableInstancesDetectionPeriod;
      if (due > store.RunnableInstancesDetectionPeriod)
        due = store.RunnableInstancesDetectionPeriod;
      timer.Change(due, Timeout.InfiniteTimeSpan);
    }

    public void Cancel()
    {
      // After this, ResetTimer throws ObjectDisposedException; a new task is needed.
      timer.Dispose();
    }
  }
}
