/*
 * Runs durable-instance persistence commands against MySQL as asynchronous results.
 * MySqlStoreCommand.StartOperation calls the BeforeOperation hook, opens a connection, enters a
 * transaction scope for the dependent transaction and calls ExecuteOperation, which reports
 * failure by returning an exception; thrown non-fatal exceptions are wrapped with the command name
 * and instance id. After the connection closes, a lock conflict starts a lock reclaim, and
 * anything else completes the result. LockedStoreAsyncResult holds the store's modification lock
 * from BeforeOperation until command completion. CreateOwnerAsyncResult uses that window to call
 * the CreateLockOwner procedure and register the new owner with the context and the store lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.DurableInstancing;
using System.Transactions;
using Devart.Common.WorkflowFoundation.DurableInstancing;

namespace Devart.Data.MySql.DurableInstancing
{
  internal abstract class MySqlStoreCommand : DbInstanceStoreAsyncResult
  {
    /// <summary>
    /// Upper bound on the database part of a command, regardless of how long the overall command
    /// timeout is.
    /// </summary>
    static readonly TimeSpan SqlCommandTimeout = TimeSpan.FromMinutes(2);
    private TimeoutHelper m_commandTimeout;

    protected MySqlStoreCommand(InstancePersistenceContext context,
      InstancePersistenceCommand command, MySqlInstanceStore instanceStore, DbInstanceStoreLock storeLock,
      Transaction dependentTransaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, instanceStore, storeLock, dependentTransaction, timeout, callback, state)
    {
      // The command budget is the smaller of the time left on the overall timeout and two minutes:
      // 30 seconds left gives 30 seconds, ten minutes left gives two minutes.
      var commandTimeout = TimeSpan.FromTicks(Math.Min(TimeoutHelper.RemainingTime().Ticks, SqlCommandTimeout.Ticks));
      m_commandTimeout = new TimeoutHelper(commandTimeout);
    }

    private bool CommandTimedOut()
    {
      // Zero or negative remaining time counts as timed out.
      return m_commandTimeout.RemainingTime() <= TimeSpan.Zero;
    }

    protected override void StartOperation()
    {
      Exception exception = null;
      // Used only to label wrapped errors; Guid.Empty when there is no persistence context.
      var instanceId = InstancePersistenceContext != null ? InstancePersistenceContext.InstanceView.InstanceId : Guid.Empty;
      BeforeOperation();

      // If the budget is already spent, no connection is opened and the result completes below
      // with a null exception.
      if (!CommandTimedOut())
      {
        var connection = CreateConnection();
        try
        {
          using (EnterTransactionScope(dependentTransaction))
          {
            // Checked again because entering the transaction scope can use up the remaining
            // budget.
            if (!CommandTimedOut())
              exception = ExecuteOperation(connection);
          }
        }
        catch (Exception e)
        {
          // Fatal exceptions propagate unchanged; others become an
          // InstancePersistenceCommandException carrying the command name and instance id.
          if (AsyncResult.IsFatal(e)) throw;
          exception = new InstancePersistenceCommandException(InstancePersistenceCommand.Name, instanceId, e);
        }
        finally
        {
          // MSDTC transaction hang inside connection for reuse 
          connection.Close();
        }
      }

      try
      {
        // Only an exception returned by ExecuteOperation can match here, since thrown ones were
        // wrapped above. The instance is bound if not yet bound, and a reclaim of the lock at the
        // reported version begins with onBindReclaimed as its callback. The method then returns
        // without calling Complete.
        if (exception is InstanceAlreadyLockedToOwnerException)
        {
          var error = (InstanceAlreadyLockedToOwnerException) exception;
          var reclaimLockVersion = error.InstanceVersion;             

          if (!InstancePersistenceContext.InstanceView.IsBoundToInstance)
          {
            InstancePersistenceContext.BindInstance(error.InstanceId);
          }
          var result = InstancePersistenceContext.BeginBindReclaimedLock(
            reclaimLockVersion, TimeoutHelper.RemainingTime(), onBindReclaimed, this);
          OnLockAcquired(result);
          return;
        }
      }
      catch (Exception e)
      {
        // Failures while starting the reclaim are wrapped the same way and complete the result.
        if (AsyncResult.IsFatal(e)) throw;
        exception = new InstancePersistenceCommandException(InstancePersistenceCommand.Name, instanceId, e);
      }
      // Completes with the returned or wrapped exception, or with null on success.
      Complete(false, exception);

    }

    private MySqlConnection CreateConnection()
    {
      var connection = new MySqlConnection(ConnectionString);
      connection.Open();
      return connection;
    }

    /// <summary>
    /// Runs before any timeout check or connection; the default does nothing.
    /// </summary>
    protected virtual void BeforeOperation()
    {
    }

    /// <summary>
    /// Subclasses report failure by returning an exception and success by returning null.
    /// </summary>
    protected virtual Exception ExecuteOperation(MySqlConnection connection)
    {
      return null;
    }

  }

  internal abstract class LockedStoreAsyncResult : MySqlStoreCommand
  {
    public LockedStoreAsyncResult(InstancePersistenceContext context,
      InstancePersistenceCommand command, MySqlInstanceStore instanceStore, DbInstanceStoreLock storeLock,
      Transaction dependentTransaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, instanceStore, storeLock, dependentTransaction, timeout, callback, state)
    {
    }

    /// <summary>
    /// Taken before the connection is opened and given back in OnCommandCompletion, so the pair
    /// brackets the database work.
    /// </summary>
    protected override void BeforeOperation()
    {
      StoreLock.TakeModificationLock();
    }

    protected override void OnCommandCompletion()
    {
      StoreLock.ReturnModificationLock();
    }
  }

  internal sealed class CreateOwnerAsyncResult : LockedStoreAsyncResult
  {
    private static readonly string createLockOwnerProcedure = "CreateLockOwner";
    /// <summary>
    /// Set while parameters are built and read by ExecuteOperation to choose which event to bind.
    /// </summary>
    private bool m_workflowHostToCreate;
    private bool m_runCommandNotificationToCreate;
    /// <summary>
    /// A fresh id generated per attempt; used as the procedure's owner id and bound as the
    /// context's instance owner.
    /// </summary>
    private Guid m_lockOwnerId;

    public CreateOwnerAsyncResult(InstancePersistenceContext context, InstancePersistenceCommand command,
      MySqlInstanceStore instanceStore, DbInstanceStoreLock storeLock, Transaction dependentTransaction,
      TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, instanceStore, storeLock, dependentTransaction, timeout, callback, state)
    {
    }

    private void AddInputAndOutputParameters(DbCommand command)
    {
      // A valid store lock means an owner is already registered for this store, so creating
      // another is rejected.
      if (StoreLock.IsValid)
      {
        throw new InstancePersistenceCommandException();
      }
      bool isconsistencyOwner;
      var metadata = GetInstanceOwnerMetadataSet(out isconsistencyOwner);

      var parameterCollection = command.Parameters; 
      var bufferedHostLockRenewalPeriodSeconds = Store.BufferedHostLockRenewalPeriod.TotalSeconds;

      m_lockOwnerId = Guid.NewGuid();

      // Must run before p_workflowHostType is filled, since it may set Store.WorkflowHostType from
      // the metadata.
      ProcessMetadata(metadata);

      // Activation metadata is refused for owners created with definition identities and must
      // equal the consistency-scope value; when accepted, the owner is marked as an activatable
      // workflow host.
      if (metadata.TryGetValue(PersistenceMetadataNamespace.ActivationType, out var value))
      {
        if (isconsistencyOwner)
        {
          throw new InstancePersistenceCommandException("WorkflowInstanceStore does not support activation on InstanceOwners that specify DefinitionIdentities.");
        }
        if (!PersistenceMetadataNamespace.Constants.ConsistencyScopeValue.Equals(value.Value))
        {
          throw new InstancePersistenceCommandException();
        }
        m_workflowHostToCreate = true;
      }

      // The metadata is serialized into four buffers, sent below as the primitive, complex and two
      // wO variants, each with its segment's Count as the parameter size.
      var serializationBuffers = SerializationUtilities.SerializePropertyBag(metadata, Store.InstanceEncodingOption);

      DbParameter param = command.CreateParameter();
      param.ParameterName = "p_lockOwnerId";
      param.DbType = DbType.Guid;
      param.Value = m_lockOwnerId;
      parameterCollection.Add(param);

      var parameter = command.CreateParameter();
      parameter.ParameterName = "p_lockTimeout";
      parameter.DbType = DbType.Int32;
      parameter.Value = bufferedHostLockRenewalPeriodSeconds;
      parameterCollection.Add(parameter);

      var parameter1 = command.CreateParameter();
      parameter1.ParameterName = "p_workflowHostType";
      parameter1.DbType = DbType.Guid;
      // An empty host type is sent as DBNull.
      parameter1.Value = Store.WorkflowHostType != Guid.Empty ? Store.WorkflowHostType : (object) DBNull.Value;
      parameterCollection.Add(parameter1);

      var parameter2 = command.CreateParameter();
      parameter2.ParameterName = "p_enqueueCommand";
      parameter2.DbType = DbType.Int32;
      parameter2.Value = Store.EnqueueRunCommands;
      parameterCollection.Add(parameter2);

      var parameter3 = command.CreateParameter();
      parameter3.ParameterName = "p_deletesInstanceOnCompletion";
      parameter3.DbType = DbType.Int32;
      parameter3.Value = Store.InstanceCompletionAction == InstanceCompletionAction.DeleteAll;
      parameterCollection.Add(parameter3);

      var parameter4 = command.CreateParameter();
      parameter4.ParameterName = "p_primitiveLockOwnerData";
      parameter4.DbType = DbType.Binary;
      parameter4.Size = serializationBuffers[0].Count;
      parameter4.Value = serializationBuffers[0].Array;
      parameterCollection.Add(parameter4);

      var parameter5 = command.CreateParameter();
      parameter5.ParameterName = "p_complexLockOwnerData";
      parameter5.DbType = DbType.Binary;
      parameter5.Size = serializationBuffers[1].Count;
      parameter5.Value = serializationBuffers[1].Array;
      parameterCollection.Add(parameter5);

      var parameter6 = command.CreateParameter();
      parameter6.ParameterName = "p_wOPrimitiveLockOwnerData";
      parameter6.DbType = DbType.Binary;
      parameter6.Size = serializationBuffers[2].Count;
      parameter6.Value = serializationBuffers[2].Array;
      parameterCollection.Add(parameter6);

      var parameter7 = command.CreateParameter();
      parameter7.ParameterName = "p_wOComplexLockOwnerData";
      parameter7.DbType = DbType.Binary;
      parameter7.Size = serializationBuffers[3].Count;
      parameter7.Value = serializationBuffers[3].Array;
      parameterCollection.Add(parameter7);

      var parameter8 = command.CreateParameter();
      parameter8.ParameterName = "p_encodingOption";
      parameter8.DbType = DbType.Int16;
      parameter8.Value = (int) Store.InstanceEncodingOption;
      parameterCollection.Add(parameter8);

      var parameter9 = command.CreateParameter();
      parameter9.ParameterName = "p_machineName";
      parameter9.DbType = DbType.String;
      parameter9.Value = SqlWorkflowInstanceStoreConstants.MachineName;
      parameterCollection.Add(parameter9);

      var retValue = command.CreateParameter();
      retValue.ParameterName = "p_identityMetadata";
      ((MySqlParameter) retValue).MySqlType = MySqlType.LongText;
      retValue.Value = SerializationUtilities.GetIdentityMetadataXml(InstancePersistenceCommand);
      command.Parameters.Add(retValue);

      // Read after execution as the new owner's lock version.
      var result = command.CreateParameter();
      result.ParameterName = "Result";
      result.DbType = DbType.Int64;
      result.Direction = ParameterDirection.ReturnValue;
      command.Parameters.Add(result);
    }

    protected override Exception ExecuteOperation(MySqlConnection connection)
    {
      long lockVersion;
      using (var command = new MySqlCommand(createLockOwnerProcedure, connection))
      {
        command.CommandType = CommandType.StoredProcedure;

        AddInputAndOutputParameters(command);

        command.ExecuteNonQuery();

        // The same generated id is passed as both the owner id and the lock token.
        InstancePersistenceContext.BindInstanceOwner(m_lockOwnerId, m_lockOwnerId);
        lockVersion = Convert.ToInt64(command.Parameters["Result"].Value);
      }

      // Activation takes precedence: when both flags are set, only HasActivatableWorkflowEvent is
      // bound.
      if (m_workflowHostToCreate)
      {
        InstancePersistenceContext.BindEvent(System.Activities.DurableInstancing.HasActivatableWorkflowEvent.Value);
      }
      else if (m_runCommandNotificationToCreate)
      {
        InstancePersistenceContext.BindEvent(System.Activities.DurableInstancing.HasRunnableWorkflowEvent.Value);
      }

      // Records the new owner, its lock version and both flags on the store lock.
      StoreLock.MarkInstanceOwnerCreated(m_lockOwnerId, lockVersion, InstancePersistenceContext.InstanceHandle, m_runCommandNotificationToCreate, m_workflowHostToCreate);
      return null;
    }

    /// <summary>
    /// Identity-carrying owner commands report isConsistencyScope true. Any other command is cast
    /// to CreateWorkflowOwnerCommand, and a different type throws InvalidCastException, which
    /// StartOperation wraps.
    /// </summary>
    private IDictionary<System.Xml.Linq.XName, InstanceValue> GetInstanceOwnerMetadataSet(out bool isConsistencyScope)
    {
      var createWorkflowOwnerWithIdentityCommand = InstancePersistenceCommand as System.Activities.DurableInstancing.CreateWorkflowOwnerWithIdentityCommand;
      if (createWorkflowOwnerWithIdentityCommand != null)
      {
        isConsistencyScope = true;
        return createWorkflowOwnerWithIdentityCommand.InstanceOwnerMetadata;
      }

      var createWorkflowOwnerCommand = (System.Activities.DurableInstancing.CreateWorkflowOwnerCommand) InstancePersistenceCommand;
      isConsistencyScope = false;
      return createWorkflowOwnerCommand.InstanceOwnerMetadata;
    }

    /// <summary>
    /// When the metadata names a workflow host type, its value must be an XName. Its string form is
    /// encoded as UTF-16 and hashed, and the hash becomes the host-type Guid, whose constructor
    /// needs exactly 16 bytes. Setting it also marks that a runnable-workflow notification is to be
    /// bound.
    /// </summary>
    private void ProcessMetadata(IDictionary<System.Xml.Linq.XName, InstanceValue> metadata)
    {
      if (metadata.TryGetValue(WorkflowNamespace.WorkflowHostType, out var value))
      {
      if (!(value.Value is System.Xml.Linq.XName xname))
      {
        throw new InstancePersistenceCommandException(
          string.Format("Specified value for metadata property '{0}' must be of type {1}",
            WorkflowNamespace.WorkflowHostType, typeof(System.Xml.Linq.XName).Name));
      }
      var utf16Bytes = System.Text.Encoding.Unicode.GetBytes(xname.ToString());
      Store.WorkflowHostType = new Guid(HashHelper.ComputeHash(utf16Bytes));
      m_runCommandNotificationToCreate = true;
      }
    }
  }
} 
