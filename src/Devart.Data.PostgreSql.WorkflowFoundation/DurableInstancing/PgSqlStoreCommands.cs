using System;
using System.Activities.DurableInstancing;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.DurableInstancing;
using System.Transactions;
using System.Xml.Linq;
using Devart.Common.WorkflowFoundation.DurableInstancing;

namespace Devart.Data.PostgreSql.DurableInstancing
{
  // A store command on its own connection, in the caller's transaction when there is one.
  internal abstract class PgSqlStoreCommand : DbInstanceStoreAsyncResult
  {
    protected PgSqlStoreCommand(InstancePersistenceContext context, InstancePersistenceCommand command, PgSqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, transaction, timeout, callback, state)
    {
    }

    /// <summary>
    /// Every command opens its own connection and runs inside the dependent transaction's scope.
    /// Fatal exceptions are rethrown. Persistence exceptions pass through as they are. Anything
    /// else is wrapped with the command name and the instance id, and either that or the exception
    /// the operation returns goes to Complete.
    /// </summary>
    protected override void StartOperation()
    {
      Exception exception;
      // Commands built without a context report Guid.Empty as their instance id.
      Guid instanceId = InstancePersistenceContext != null ? InstancePersistenceContext.InstanceView.InstanceId : Guid.Empty;
      try
      {
        using (var connection = new PgSqlConnection(ConnectionString))
        {
          connection.Open();
          using (EnterTransactionScope(dependentTransaction))
            exception = ExecuteOperation(connection);
        }
      }
      catch (Exception e)
      {
        if (IsFatal(e)) throw;
        exception = e is InstancePersistenceException ? e : new InstancePersistenceCommandException(InstancePersistenceCommand.Name, instanceId, e);
      }
      Complete(false, exception);
    }

    protected abstract Exception ExecuteOperation(PgSqlConnection connection);

    /// <summary>
    /// This calls a server function by name. Its parameters bind by name, so their order does not
    /// matter.
    /// </summary>
    protected PgSqlCommand Function(string name, PgSqlConnection connection)
    {
      return new PgSqlCommand(name, connection) { CommandType = CommandType.StoredProcedure };
    }

    /// <summary>
    /// A default segment, whose array is null, is stored as NULL. Otherwise only Count bytes from
    /// Offset are copied, so a slice of a larger buffer sends just the slice.
    /// </summary>
    protected static object Bytes(ArraySegment<byte> segment)
    {
      if (segment.Array == null)
        return DBNull.Value;
      var bytes = new byte[segment.Count];
      Buffer.BlockCopy(segment.Array, segment.Offset, bytes, 0, segment.Count);
      return bytes;
    }
  }

  // The base of the save command: runs ExecuteSave, and associates an instance's correlation keys.
  internal abstract class SaveWorkflowCommandExecutionHandler : PgSqlStoreCommand
  {
    protected SaveWorkflowCommandExecutionHandler(InstancePersistenceContext context, InstancePersistenceCommand command, PgSqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, transaction, timeout, callback, state)
    {
    }

    protected override Exception ExecuteOperation(PgSqlConnection connection)
    {
      return ExecuteSave(connection);
    }

    protected abstract Exception ExecuteSave(PgSqlConnection connection);

    // Each key goes to AssociateKeys; the first non-zero result ends it.
    protected int SaveCorrelations(PgSqlConnection connection, long surrogateInstanceId, List<CorrelationKey> keys)
    {
      foreach (CorrelationKey key in keys)
      {
        using (PgSqlCommand command = Function("AssociateKeys", connection))
        {
          command.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
          command.Parameters.Add("p_encodingOption", (int)Store.InstanceEncodingOption);
          command.Parameters.Add("p_singleKeyId", key.KeyId);
          command.Parameters.Add(new PgSqlParameter("p_keysToAssociateData", PgSqlType.ByteA) { Value = Bytes(key.BinaryData) });
          // A non-zero result code goes back unchanged, and the keys after it are not sent. An
          // empty list returns 0.
          int result = Convert.ToInt32(command.ExecuteScalar());
          if (result != 0)
            return result;
        }
      }
      return 0;
    }
  }

  internal sealed class PgSqlCreateLockOwnerCommand : PgSqlStoreCommand
  {
    public PgSqlCreateLockOwnerCommand(InstancePersistenceContext context, InstancePersistenceCommand command, PgSqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, transaction, timeout, callback, state)
    {
    }

    protected override Exception ExecuteOperation(PgSqlConnection connection)
    {
      // A store holds one owner at a time, so a valid lock means an owner already exists.
      if (StoreLock.IsValid)
        throw new InstanceOwnerException(InstancePersistenceCommand.Name, StoreLock.LockOwnerId);
      var metadata = ((CreateWorkflowOwnerCommand)InstancePersistenceCommand).InstanceOwnerMetadata;
      bool detectRunnable = false;
      InstanceValue hostType;
      if (metadata.TryGetValue(WorkflowNamespace.WorkflowHostType, out hostType))
      {
        var name = hostType.Value as XName;
        if (name == null)
          throw new InstancePersistenceCommandException(InstancePersistenceCommand.Name);
        // The host type Guid is a hash of the name's UTF-16 text, so the same name always gives
        // the same Guid. A host type value that is not an XName fails the command before anything
        // reaches the server.
        Store.WorkflowHostType = new Guid(HashHelper.ComputeHash(System.Text.Encoding.Unicode.GetBytes(name.ToString())));
        detectRunnable = true;
      }
      // data[0] holds the primitive properties and data[1] the complex ones.
      ArraySegment<byte>[] data = SerializationUtilities.SerializePropertyBag(metadata, Store.InstanceEncodingOption);
      Guid lockOwnerId = Guid.NewGuid();
      long surrogateLockOwnerId;
      using (PgSqlCommand command = Function("CreateLockOwner", connection))
      {
        command.Parameters.Add("p_lockOwnerId", lockOwnerId);
        // The lock timeout is sent in whole seconds, truncated.
        command.Parameters.Add("p_lockTimeout", (int)Store.BufferedHostLockRenewalPeriod.TotalSeconds);
        // A missing host type is sent as NULL rather than as an empty Guid.
        command.Parameters.Add(new PgSqlParameter("p_workflowHostType", PgSqlType.Uuid) { Value = Store.WorkflowHostType != Guid.Empty ? (object)Store.WorkflowHostType : DBNull.Value });
        command.Parameters.Add("p_enqueueCommand", Store.EnqueueRunCommands);
        command.Parameters.Add("p_deletesInstanceOnCompletion", Store.InstanceCompletionAction == InstanceCompletionAction.DeleteAll);
        command.Parameters.Add(new PgSqlParameter("p_primitiveLockOwnerData", PgSqlType.ByteA) { Value = Bytes(data[0]) });
        command.Parameters.Add(new PgSqlParameter("p_complexLockOwnerData", PgSqlType.ByteA) { Value = Bytes(data[1]) });
        command.Parameters.Add("p_encodingOption", (int)Store.InstanceEncodingOption);
        command.Parameters.Add("p_machineName", SqlWorkflowInstanceStoreConstants.MachineName);
        surrogateLockOwnerId = Convert.ToInt64(command.ExecuteScalar());
      }
      // The owner is bound only after the server has created its row. The store lock keeps both
      // the owner id and the surrogate id, and later commands pass the surrogate id.
      InstancePersistenceContext.BindInstanceOwner(lockOwnerId, lockOwnerId);
      // Only an owner with a host type listens for runnable workflows.
      if (detectRunnable)
        InstancePersistenceContext.BindEvent(HasRunnableWorkflowEvent.Value);
      StoreLock.MarkInstanceOwnerCreated(lockOwnerId, surrogateLockOwnerId, InstancePersistenceContext.InstanceHandle, detectRunnable, false);
      return null;
    }
  }

  internal sealed class PgSqlDeleteLockOwnerCommand : PgSqlStoreCommand
  {
    public PgSqlDeleteLockOwnerCommand(InstancePersistenceContext context, InstancePersistenceCommand command, PgSqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, transaction, timeout, callback, state)
    {
    }

    protected override Exception ExecuteOperation(PgSqlConnection connection)
    {
      long surrogateLockOwnerId = StoreLock.SurrogateLockOwnerId;
      using (PgSqlCommand command = Function("DeleteLockOwner", connection))
      {
        command.Parameters.Add("p_surrogateLockOwnerId", surrogateLockOwnerId);
        // The row is deleted before the handle is freed and the lock is marked lost. A failed
        // delete therefore leaves both untouched.
        command.ExecuteNonQuery();
      }
      InstancePersistenceContext.InstanceHandle.Free();
      StoreLock.MarkInstanceOwnerLost(surrogateLockOwnerId, false);
      return null;
    }
  }

  internal sealed class PgSqlExtendLockCommand : PgSqlStoreCommand
  {
    public PgSqlExtendLockCommand(InstancePersistenceContext context, InstancePersistenceCommand command, PgSqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, transaction, timeout, callback, state)
    {
    }

    protected override Exception ExecuteOperation(PgSqlConnection connection)
    {
      using (PgSqlCommand command = Function("ExtendLock", connection))
      {
        command.Parameters.Add("p_surrogateLockOwnerId", StoreLock.SurrogateLockOwnerId);
        command.Parameters.Add("p_lockTimeout", (int)Store.BufferedHostLockRenewalPeriod.TotalSeconds);
        // The function's integer result maps to a CommandResult. CheckResult returns null for
        // success or the exception that StartOperation hands to Complete.
        return StoreUtilities.CheckResult(InstancePersistenceCommand.Name, (CommandResult)Convert.ToInt32(command.ExecuteScalar()), Guid.Empty);
      }
    }
  }

  internal sealed class PgSqlUnlockInstanceCommand : PgSqlStoreCommand
  {
    public PgSqlUnlockInstanceCommand(InstancePersistenceContext context, InstancePersistenceCommand command, PgSqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, transaction, timeout, callback, state)
    {
    }

    protected override Exception ExecuteOperation(PgSqlConnection connection)
    {
      var unlock = (UnlockInstanceCommand)InstancePersistenceCommand;
      using (PgSqlCommand command = Function("UnlockInstance", connection))
      {
        command.Parameters.Add("p_instanceId", unlock.InstanceId);
        command.Parameters.Add("p_surrogateLockOwnerId", unlock.SurrogateOwnerId);
        command.Parameters.Add("p_handleInstanceVersion", unlock.InstanceVersion);
        command.ExecuteNonQuery();
      }
      return null;
    }
  }

  internal sealed class PgSqlRecoverInstanceLocksCommand : PgSqlStoreCommand
  {
    public PgSqlRecoverInstanceLocksCommand(InstancePersistenceContext context, InstancePersistenceCommand command, PgSqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, transaction, timeout, callback, state)
    {
    }

    protected override Exception ExecuteOperation(PgSqlConnection connection)
    {
      using (PgSqlCommand command = Function("RecoverInstanceLocks", connection))
        command.ExecuteNonQuery();
      return null;
    }
  }

  // Loads an instance by id, taking its lock for this owner: its data, its metadata with the changes saved
  // since, and its keys.
  internal sealed class PgSqlLoadInstanceCommand : PgSqlStoreCommand
  {
    public PgSqlLoadInstanceCommand(InstancePersistenceContext context, InstancePersistenceCommand command, PgSqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, transaction, timeout, callback, state)
    {
    }

    protected override Exception ExecuteOperation(PgSqlConnection connection)
    {
      var load = (LoadWorkflowCommand)InstancePersistenceCommand;
      InstanceView view = InstancePersistenceContext.InstanceView;
      int result;
      long surrogateInstanceId;
      using (PgSqlCommand command = Function("LoadInstance", connection))
      {
        command.Parameters.Add("p_surrogateLockOwnerId", StoreLock.SurrogateLockOwnerId);
        command.Parameters.Add("p_createIfMissing", load.AcceptUninitializedInstance);
        command.Parameters.Add("p_instanceId", view.InstanceId);
        // Both the handle's version and its lock binding go to the server so it can tell a reload
        // of a locked handle from a new lock.
        command.Parameters.Add("p_handleInstanceVersion", InstancePersistenceContext.InstanceVersion);
        command.Parameters.Add("p_handleIsBoundToLock", view.IsBoundToLock);
        using (DbDataReader reader = command.ExecuteReader())
        {
          reader.Read();
          result = reader.GetInt32(0);
          // A NULL surrogate id becomes 0.
          surrogateInstanceId = reader.IsDBNull(1) ? 0 : reader.GetInt64(1);
        }
      }
      // A failed load returns here before any table is read or the context is touched.
      Exception exception = StoreUtilities.CheckResult(InstancePersistenceCommand.Name, (CommandResult)result, view.InstanceId);
      if (exception != null)
        return exception;

      Dictionary<XName, InstanceValue> data, metadata;
      long version;
      bool initialized;
      using (var command = new PgSqlCommand("select PrimitiveDataProperties, ComplexDataProperties, MetadataProperties, DataEncodingOption, " +
        "MetadataEncodingOption, Version, IsInitialized from InstancesTable where SurrogateInstanceId = :p_surrogateInstanceId", connection))
      {
        command.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
        using (DbDataReader reader = command.ExecuteReader())
        {
          reader.Read();
          data = SerializationUtilities.DeserializePropertyBag(reader.IsDBNull(0) ? null : (byte[])reader.GetValue(0),
            reader.IsDBNull(1) ? null : (byte[])reader.GetValue(1), (InstanceEncodingOption)reader.GetInt32(3));
          metadata = SerializationUtilities.DeserializeMetadataPropertyBag(reader.IsDBNull(2) ? null : (byte[])reader.GetValue(2),
            (InstanceEncodingOption)reader.GetInt32(4));
          version = reader.GetInt64(5);
          initialized = reader.GetBoolean(6);
        }
      }
      // Changes apply in ChangeTime order over the stored metadata, so a later change wins. A
      // DeletedMetadataValue removes the key instead of storing it.
      using (var command = new PgSqlCommand("select EncodingOption, MetadataChange from InstanceMetadataChangesTable " +
        "where SurrogateInstanceId = :p_surrogateInstanceId order by ChangeTime", connection))
      {
        command.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
        using (DbDataReader reader = command.ExecuteReader())
          while (reader.Read())
            foreach (var pair in SerializationUtilities.DeserializeMetadataPropertyBag((byte[])reader.GetValue(1), (InstanceEncodingOption)reader.GetInt32(0)))
            {
              if (pair.Value.Value is DeletedMetadataValue)
                metadata.Remove(pair.Key);
              else
                metadata[pair.Key] = pair.Value;
            }
      }
      var associatedKeys = new Dictionary<Guid, IDictionary<XName, InstanceValue>>();
      var completedKeys = new Dictionary<Guid, IDictionary<XName, InstanceValue>>();
      using (var command = new PgSqlCommand("select Id, IsAssociated, EncodingOption, Properties from KeysTable where SurrogateInstanceId = :p_surrogateInstanceId", connection))
      {
        command.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
        using (DbDataReader reader = command.ExecuteReader())
          while (reader.Read())
            (reader.GetBoolean(1) ? associatedKeys : completedKeys)[reader.GetGuid(0)] = reader.IsDBNull(3)
              ? new Dictionary<XName, InstanceValue>()
              : SerializationUtilities.DeserializeKeyMetadata((byte[])reader.GetValue(3), (InstanceEncodingOption)reader.GetInt32(2));
      }
      // The owner and the lock bind only when the view is not already bound. The lock is tracked
      // with the loaded version before BindAcquiredLock.
      if (!view.IsBoundToInstanceOwner)
        InstancePersistenceContext.BindInstanceOwner(StoreLock.LockOwnerId, StoreLock.LockOwnerId);
      if (!view.IsBoundToLock)
      {
        ((InstanceLockTracking)InstancePersistenceContext.UserContext).TrackStoreLock(view.InstanceId, version, DependentTransaction);
        InstancePersistenceContext.BindAcquiredLock(version);
      }
      InstancePersistenceContext.LoadedInstance(initialized ? InstanceState.Initialized : InstanceState.Uninitialized, data, metadata, associatedKeys, completedKeys);
      return null;
    }
  }
}
