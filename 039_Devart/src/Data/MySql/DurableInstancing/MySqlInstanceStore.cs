/*
 * Maps each workflow persistence command to a MySQL-specific command object.
 * BeginTryCommandInternal picks the object by the command's runtime type and hands it this store,
 * the shared storeLock, the timeout and callback, and usually the context and ambient transaction.
 * It then schedules the object and returns it as the IAsyncResult. Any command type it does not
 * recognize goes to the base implementation. CreateCachedConnectionString rewrites the configured
 * connection string so that its open timeout comes from defaultConnectionOpenTime.
 */
using System;
using Devart.Data.MySql;
using Devart.Data.MySql.Activities.Description;
using Devart.Common.WorkflowFoundation.DurableInstancing;

namespace Devart.Data.MySql.DurableInstancing
{
  /// <include file='Doc/Common.xml' path='doc/MySqlInstanceStore/Type[@name="MySqlInstanceStore"]/*'/>
  public class MySqlInstanceStore : DbInstanceStore
  {
    /// <summary>
    /// Only the connection-string constructor creates and activates this monitor; the parameterless
    /// constructor leaves it null.
    /// </summary>
    private MySqlMonitor monitor;

    public MySqlInstanceStore(string connectionString)
      : base(connectionString)
    {
      monitor = new MySqlMonitor();
      monitor.IsActive = true;
    }

    public MySqlInstanceStore()
      : base(null)
    { }

    public override IAsyncResult BeginTryCommandInternal(System.Runtime.DurableInstancing.InstancePersistenceContext context, System.Runtime.DurableInstancing.InstancePersistenceCommand command, TimeSpan timeout, AsyncCallback callback, object state)
    {
        MySqlStoreCommand commandObject = null;

        // Read once and shared by every branch below that takes a transaction.
        var currentTransaction = System.Transactions.Transaction.Current;
        // The first type test that matches wins. Create-owner commands with or without identity
        // share one handler.
        if (command is System.Activities.DurableInstancing.SaveWorkflowCommand)
        {
            commandObject = new SaveWorkflowAsyncResult(context, command, this, storeLock, currentTransaction, timeout, callback, state);
        }
        else if (command is System.Activities.DurableInstancing.TryLoadRunnableWorkflowCommand)
        {
            commandObject = new TryLoadRunnableInstanceCommand(context, command, this, storeLock, currentTransaction, timeout, callback, state);
        }
        else if (command is System.Activities.DurableInstancing.LoadWorkflowCommand)
        {
            commandObject = new SqlInstanceOperation(context, command, this, storeLock, currentTransaction, timeout, callback, state);
        }
        else if (command is System.Activities.DurableInstancing.LoadWorkflowByInstanceKeyCommand)
        {
            commandObject = new KeyListInstanceOperation(context, command, this, storeLock, currentTransaction, timeout, callback, state);
        }
        else if (command is Devart.Common.WorkflowFoundation.DurableInstancing.ExtendLockCommand)
        {
            // This command and the detect-runnable, detect-activatable and recover-locks commands
            // below receive neither the persistence context nor the ambient transaction.
            commandObject = new ExtendLockCommand(null, command, this, storeLock, null, timeout, callback, state);
        }
        else if (command is Devart.Common.WorkflowFoundation.DurableInstancing.DetectRunnableInstancesCommand)
        {
            commandObject = new DetectRunnableInstancesCommand(null, command, this, storeLock, null, timeout, callback, state);
        }
        else if (command is Devart.Common.WorkflowFoundation.DurableInstancing.DetectActivatableWorkflowsCommand)
        {
            commandObject = new MySqlQueryCommandBase(null, command, this, storeLock, null, timeout, callback, state);
        }
        else if (command is Devart.Common.WorkflowFoundation.DurableInstancing.RecoverInstanceLocksCommand)
        {
            commandObject = new RecoverInstanceLocksCommand(null, command, this, storeLock, null, timeout, callback, state);
        }
        else if (command is Devart.Common.WorkflowFoundation.DurableInstancing.UnlockInstanceCommand)
        {
            commandObject = new UnlockInstanceDbCommand(null, command, this, storeLock, currentTransaction, timeout, callback, state);
        }
        else if (command is System.Activities.DurableInstancing.CreateWorkflowOwnerCommand ||
            command is System.Activities.DurableInstancing.CreateWorkflowOwnerWithIdentityCommand)
        {
            commandObject = new CreateOwnerAsyncResult(context, command, this, storeLock, currentTransaction, timeout, callback, state);
        }
        else if (command is System.Activities.DurableInstancing.DeleteWorkflowOwnerCommand)
        {
            commandObject = new DeleteLockOwnerCommand(context, command, this, storeLock, currentTransaction, timeout, callback, state);
        }
        else if (command is System.Activities.DurableInstancing.QueryActivatableWorkflowsCommand)
        {
            commandObject = new ActivatableWorkflowsQuery(context, command, this, storeLock, currentTransaction, timeout, callback, state);
        }
        else
        {
            // Unrecognized command types are passed to the base BeginTryCommand and are not
            // scheduled here.
            return base.BeginTryCommand(context, command, timeout, callback, state);
        }

        // Every object built above is scheduled exactly once and then returned as the
        // IAsyncResult, so MySqlStoreCommand must implement that interface.
        commandObject.ScheduleCallback();

        return commandObject;
    }

    /// <summary>
    /// Parses ConnectionString and writes it back out with only the connection timeout overridden.
    /// </summary>
    protected override string CreateCachedConnectionString()
    {
      MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder(ConnectionString);
      // The cast truncates, so a defaultConnectionOpenTime of 15.9 seconds gives a
      // ConnectionTimeout of 15.
      csb.ConnectionTimeout = (int)defaultConnectionOpenTime.TotalSeconds;
      return csb.ToString();
    }
  }
}
