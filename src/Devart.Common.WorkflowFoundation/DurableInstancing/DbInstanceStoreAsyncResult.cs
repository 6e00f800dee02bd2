using System;
using System.Runtime.DurableInstancing;
using System.Threading;
using System.Transactions;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  // One store command in flight: what it runs for (context, command, store, owner lock), its time budget and
  // the caller's transaction, which it joins through a dependent clone. ScheduleCallback runs it on the
  // thread pool; StartOperation does the database work and ends with Complete.
  public abstract class DbInstanceStoreAsyncResult : AsyncResult
  {
    protected static readonly AsyncCallback onBindReclaimed = OnBindReclaimed;

    protected readonly Transaction dependentTransaction;

    protected DbInstanceStoreAsyncResult(InstancePersistenceContext context, InstancePersistenceCommand command,
      DbInstanceStore store, DbInstanceStoreLock storeLock, Transaction currentTransaction, TimeSpan timeout,
      AsyncCallback callback, object state)
      : base(callback, state)
    {
      InstancePersistenceContext = context;
      InstancePersistenceCommand = command;
      Store = store;
      StoreLock = storeLock;
      TimeoutHelper = new TimeoutHelper(timeout);
      ConnectionString = store.CachedConnectionString;
      if (currentTransaction != null)
        dependentTransaction = currentTransaction.DependentClone(DependentCloneOption.BlockCommitUntilComplete);
    }

    public InstancePersistenceContext InstancePersistenceContext { get; private set; }
    public InstancePersistenceCommand InstancePersistenceCommand { get; private set; }
    public DbInstanceStore Store { get; private set; }
    public DbInstanceStoreLock StoreLock { get; private set; }
    public TimeoutHelper TimeoutHelper { get; private set; }
    public Transaction DependentTransaction { get { return dependentTransaction; } }
    protected string ConnectionString { get; private set; }

    public void ScheduleCallback()
    {
      ThreadPool.QueueUserWorkItem(delegate
      {
        try
        {
          StartOperation();
        }
        catch (Exception e)
        {
          if (IsFatal(e)) throw;
          Complete(false, e);
        }
      });
    }

    protected abstract void StartOperation();

    // The work runs in the caller's transaction when there is one, in none otherwise; leaving the scope
    // hands the transaction back to its owner, who commits or aborts it.
    protected IDisposable EnterTransactionScope(Transaction transaction)
    {
      return new CompletingScope(transaction == null
        ? new TransactionScope(TransactionScopeOption.Suppress)
        : new TransactionScope(transaction));
    }

    protected virtual void OnCommandCompletion()
    {
    }

    protected override void OnCompleting()
    {
      OnCommandCompletion();
      if (dependentTransaction != null)
        ((DependentTransaction)dependentTransaction).Complete();
    }

    // A reclaimed lock is bound once the context has it; the command ends then.
    protected void OnLockAcquired(IAsyncResult result)
    {
      if (result.CompletedSynchronously)
        FinishBindReclaimed(result);
    }

    private static void OnBindReclaimed(IAsyncResult result)
    {
      if (!result.CompletedSynchronously)
        ((DbInstanceStoreAsyncResult)result.AsyncState).FinishBindReclaimed(result);
    }

    private void FinishBindReclaimed(IAsyncResult result)
    {
      Exception exception = null;
      try
      {
        InstancePersistenceContext.EndBindReclaimedLock(result);
      }
      catch (Exception e)
      {
        if (IsFatal(e)) throw;
        exception = e;
      }
      Complete(false, exception);
    }

    private sealed class CompletingScope : IDisposable
    {
      private readonly TransactionScope scope;

      public CompletingScope(TransactionScope scope)
      {
        this.scope = scope;
      }

      public void Dispose()
      {
        scope.Complete();
        scope.Dispose();
      }
    }
  }
}
