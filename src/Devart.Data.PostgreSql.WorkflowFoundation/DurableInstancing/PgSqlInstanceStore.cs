using System;
using System.Activities.DurableInstancing;
using System.Runtime.DurableInstancing;
using Devart.Common.WorkflowFoundation.DurableInstancing;

namespace Devart.Data.PostgreSql.DurableInstancing
{
  // The PostgreSQL instance store: creates and deletes its owner, saves (SaveInstanceCommand), loads and
  // unlocks instances, renews its owner lock and frees the locks of expired owners, through the functions of
  // Scripts/PgSqlInstanceStore.sql.
  public class PgSqlInstanceStore : DbInstanceStore
  {
    public PgSqlInstanceStore(string connectionString)
      : base(connectionString)
    {
    }

    public PgSqlInstanceStore()
      : base(null)
    {
    }

    /// <summary>
    /// Each persistence command maps to its handler, and unlisted commands go to the base.
    /// ExtendLock and RecoverInstanceLocks get neither a context nor a transaction, and Unlock gets
    /// no context. The handler starts only through ScheduleCallback.
    /// </summary>
    public override IAsyncResult BeginTryCommandInternal(InstancePersistenceContext context, InstancePersistenceCommand command,
      TimeSpan timeout, AsyncCallback callback, object state)
    {
      DbInstanceStoreAsyncResult result;
      var transaction = System.Transactions.Transaction.Current;
      if (command is SaveWorkflowCommand)
        result = new SaveInstanceCommand(context, command, this, storeLock, transaction, timeout, callback, state);
      else if (command is LoadWorkflowCommand)
        result = new PgSqlLoadInstanceCommand(context, command, this, storeLock, transaction, timeout, callback, state);
      else if (command is CreateWorkflowOwnerCommand)
        result = new PgSqlCreateLockOwnerCommand(context, command, this, storeLock, transaction, timeout, callback, state);
      else if (command is DeleteWorkflowOwnerCommand)
        result = new PgSqlDeleteLockOwnerCommand(context, command, this, storeLock, transaction, timeout, callback, state);
      else if (command is Devart.Common.WorkflowFoundation.DurableInstancing.ExtendLockCommand)
        result = new PgSqlExtendLockCommand(null, command, this, storeLock, null, timeout, callback, state);
      else if (command is UnlockInstanceCommand)
        result = new PgSqlUnlockInstanceCommand(null, command, this, storeLock, transaction, timeout, callback, state);
      else if (command is RecoverInstanceLocksCommand)
        result = new PgSqlRecoverInstanceLocksCommand(null, command, this, storeLock, null, timeout, callback, state);
      else
        return base.BeginTryCommand(context, command, timeout, callback, state);
      result.ScheduleCallback();
      return result;
    }

    protected override string CreateCachedConnectionString()
    {
      var builder = new PgSqlConnectionStringBuilder(ConnectionString);
      // The connect timeout is the store's connection-open time truncated to whole seconds: 15.9 s
      // gives 15.
      builder.ConnectionTimeout = (int)defaultConnectionOpenTime.TotalSeconds;
      return builder.ToString();
    }
  }
}
