/*
 * Loads a persisted workflow instance from MySQL for a load command and reports it to the
 * persistence context. ExecuteOperation binds parameters through the virtual BindLoadCommand, runs
 * the LoadInstance procedure, saves keys through the virtual SaveKeys, and commits its transaction
 * scope only for certain result codes. On success, LoadInstanceData reads the instance row and
 * binds the instance, owner and lock. It then deserializes data and metadata, merges metadata
 * changes and key rows, and hands everything to LoadedInstance. The four dictionary fields are
 * filled during that call and passed to the context at its end.
 */
namespace Devart.Data.MySql.DurableInstancing
{
  using Devart.Common.WorkflowFoundation.DurableInstancing;
  using System;
  using System.Activities.DurableInstancing;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.Common;
  using System.Linq;
  using System.Runtime.DurableInstancing;
  using System.Transactions;
  using System.Xml.Linq;
  using InstanceEncodingOption = Devart.Common.WorkflowFoundation.DurableInstancing.InstanceEncodingOption;

  internal class SqlInstanceOperation : MySqlStoreCommand
  {
    /// <summary>
    /// Keys by id, split by the IsAssociated column in ReadKeys or filled from a load-by-key
    /// command. Both start empty, so an instance with no key rows is reported with empty key sets.
    /// </summary>
    private Dictionary<Guid, IDictionary<XName, InstanceValue>> associatedKeys = new Dictionary<Guid,IDictionary<XName,InstanceValue>>();
    private Dictionary<Guid, IDictionary<XName, InstanceValue>> completedKeys = new Dictionary<Guid,IDictionary<XName,InstanceValue>>();
    private Dictionary<XName, InstanceValue> instanceData;
    private Dictionary<XName, InstanceValue> instanceMetadata;
    /// <summary>
    /// Calls LoadInstance with six inputs and four session-variable outputs, then selects those
    /// outputs as one row. ExecuteOperation reads columns 0 to 3 as result code, surrogate instance
    /// id, create-key flag and completion flag.
    /// </summary>
    private static readonly string loadInstanceSql = "CALL LoadInstance(:p_surrogateLockOwnerId, :p_operationType,:p_keyToLoadBy,:p_instanceId,:p_handleInstanceVersion," + 
      "\r\n:p_handleIsBoundToLock, @p_result, @p_surrogateInstanceId, @p_createKey, @p_createdInstance); SELECT @p_result, @p_surrogateInstanceId, @p_createKey, @p_createdInstance";
    private IObjectSerializer serializer;

    public SqlInstanceOperation(InstancePersistenceContext context, InstancePersistenceCommand command,
      MySqlInstanceStore store, DbInstanceStoreLock storeLock,
      Transaction currentTransaction,
      TimeSpan timeout, AsyncCallback callback, object state) :
      base(context, command, store, storeLock, currentTransaction, timeout, callback, state) {
      this.serializer = ObjectSerializerFactory.GetDefaultObjectSerializer();
    }

    /// <summary>
    /// Adds the six input parameters, named after the placeholders in loadInstanceSql. The lock
    /// owner, instance version and lock binding come from the store lock and the context, so
    /// callers supply only the operation kind and the two ids.
    /// </summary>
    protected void BindLoadParameters(DbCommand command, StoredProcedureKind operationType, Guid keyToLoadBy, Guid instanceId)
    {
      long surrogateLockOwnerId = base.StoreLock.SurrogateLockOwnerId;
      double remainingMilliseconds = TimeoutHelper.RemainingTime().TotalMilliseconds;
      DbParameterCollection parameters = command.Parameters;
      DbParameter item = command.CreateParameter();
      item.ParameterName = "p_surrogateLockOwnerId";
      item.DbType = DbType.Int64;
      item.Value = surrogateLockOwnerId;
      parameters.Add(item);
      item = command.CreateParameter();
      item.ParameterName = "p_operationType";
      item.DbType = DbType.Int32;
      item.Value = operationType;
      parameters.Add(item);
      item = command.CreateParameter();
      item.ParameterName = "p_keyToLoadBy";
      item.DbType = DbType.Guid;
      item.Value = keyToLoadBy;
      parameters.Add(item);
      item = command.CreateParameter();
      item.ParameterName = "p_instanceId";
      item.DbType = DbType.Guid;
      item.Value = instanceId;
      parameters.Add(item);
      item = command.CreateParameter();
      item.ParameterName = "p_handleInstanceVersion";
      item.DbType = DbType.Int64;
      item.Value = base.InstancePersistenceContext.InstanceVersion;
      parameters.Add(item);
      item = command.CreateParameter();
      item.ParameterName = "p_handleIsBoundToLock";
      item.DbType = DbType.Boolean;
      item.Value = base.InstancePersistenceContext.InstanceView.IsBoundToLock;
      parameters.Add(item);
    }

    /// <summary>
    /// Inserts the keys and associates them only when exactly one key is given; null, empty or
    /// multi-key lists do nothing and yield 0, which ExecuteOperation treats as success.
    /// </summary>
    protected virtual int SaveKeys(MySqlConnection connection, long surrogateId, List<CorrelationKey> keys)
    {
      if ((keys != null) && (keys.Count == 1))
      {
        Guid keyId = keys[0].KeyId;
        long surrogateInstanceId = surrogateId;
        int encodingOption = (int) base.Store.InstanceEncodingOption;
        using (MySqlCommand cmd = new MySqlCommand("", connection))
        {
          // Exactly one key reaches here, so this builds a single VALUES tuple. The properties
          // column is left as the unquoted :p_properties placeholder, so the blob is bound as a
          // parameter rather than formatted into text.
          string[] rows = keys.Select( key => String.Format( "('{0}','{1}','{2}',{3},'{4}')", key.KeyId, surrogateInstanceId, 1, ":p_properties", encodingOption)).ToArray();
          cmd.CommandText = "insert into KeysTable (Id, SurrogateInstanceId, IsAssociated, Properties, EncodingOption) values " + String.Join(",", rows);
          // A key with no byte array is stored as DBNull.
          cmd.Parameters.Add("p_properties", keys[0].BinaryData.Array == null ? (object) DBNull.Value : keys[0].BinaryData.Array.ToArray());
          cmd.ExecuteNonQuery();
        }
        using (MySqlCommand associateKeysCommand = new MySqlCommand("AssociateKeys", connection))
        {
          associateKeysCommand.CommandType = CommandType.StoredProcedure;
          associateKeysCommand.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
          associateKeysCommand.Parameters.Add("p_encodingOption", encodingOption);
          associateKeysCommand.Parameters.Add("p_singleKeyId", keyId);
          if (keys[0].BinaryData.Array != null)
          {
            associateKeysCommand.Parameters.Add("p_keysToAssociateData", keys[0].BinaryData.Array.ToArray());
          }
          else
          {
            associateKeysCommand.Parameters.Add("p_keysToAssociateData", DBNull.Value);
          }
          // The procedure's return value becomes SaveKeys' result, which ExecuteOperation feeds
          // into its commit switch and into CheckResult.
          MySqlParameter returnValue = new MySqlParameter();
          returnValue.Direction = ParameterDirection.ReturnValue;
          associateKeysCommand.Parameters.Add(returnValue);
          associateKeysCommand.ExecuteNonQuery();
          return (int) returnValue.Value;
        }
      }
      return 0;
    }

    /// <summary>
    /// Sets the EncodingOption of the KeysTable row whose Id equals keyToLoadBy to the store's
    /// current option. If no row matches, nothing changes.
    /// </summary>
    protected void UpdateEncodingOption(MySqlConnection connection, Guid keyToLoadBy)
    {
      using (MySqlCommand command = new MySqlCommand("UPDATE KeysTable " + 
        " SET "+
        " EncodingOption = :p_encodingOption" +
        " WHERE Id = :p_keyToLoadBy", connection))
      {
        command.Parameters.Add("p_encodingOption", (int) base.Store.InstanceEncodingOption);
        command.Parameters.Add("p_keyToLoadBy", keyToLoadBy);
        command.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Default binding for a LoadWorkflowCommand, loading by the instance id already in the context
    /// view, so the key to load by is Guid.Empty. AcceptUninitializedInstance selects Update;
    /// otherwise InstanceLock is used.
    /// </summary>
    protected virtual void BindLoadCommand(DbCommand command)
    {
      LoadWorkflowCommand instanceCommand = base.InstancePersistenceCommand as LoadWorkflowCommand;
      StoredProcedureKind operationType = instanceCommand.AcceptUninitializedInstance ? StoredProcedureKind.Update : StoredProcedureKind.InstanceLock;
      Guid instanceId = base.InstancePersistenceContext.InstanceView.InstanceId;
      this.BindLoadParameters(command, operationType, Guid.Empty, instanceId);
    }

    /// <summary>
    /// Runs the load and the key save inside one TransactionScope and returns the exception
    /// CheckResult maps from the final code, or null on success. For example, if LoadInstance
    /// yields 0, SaveKeys yields 0 and createKey is 1, the encoding option is updated and the scope
    /// is committed. Any nonzero load result skips SaveKeys and is used unchanged.
    /// </summary>
    protected override Exception ExecuteOperation(MySqlConnection connection)
    {
      int result = -1;
      long surrogateInstanceId = 0L;
      bool isCompleted = false;
      using (TransactionScope scope = new TransactionScope())
      {
        int createKey = -1;
        // -1 remains the code when the select yields no row, so that case falls to the default
        // branch and is not committed.
        int loadResult = -1;
        using (MySqlCommand command = new MySqlCommand(loadInstanceSql, connection))
        {
          this.BindLoadCommand(command);
          using (IDataReader reader = command.ExecuteReader())
          {
            if (reader.Read())
            {
              loadResult = reader.GetInt32(0);
              surrogateInstanceId = reader.GetInt32(1);
              createKey = reader.GetInt32(2);
              isCompleted = reader.GetBoolean(3);
            }
          }
        }
        if (loadResult == 0)
        {
          // Null is passed, so the base SaveKeys returns 0 at once; an override such as
          // KeyListInstanceOperation substitutes its own recorded key list.
          result = this.SaveKeys(connection, surrogateInstanceId, null);
          if ((result == 0) && (createKey == 1))
          {
            this.UpdateEncodingOption(connection, Guid.Empty);
          }
        }
        else
        {
          result = loadResult;
        }
        // Only codes 0, 2 and 14 complete the scope. Any other code leaves it uncompleted, so
        // disposing the scope rolls back the load and any inserted keys.
        switch (result)
        {
          case 0:
          case 2:
          case 14:
            scope.Complete();
            break;

          default:
            break;
        }
      }
      Exception exception = StoreUtilities.CheckResult(base.InstancePersistenceCommand.Name, (CommandResult) result, base.InstancePersistenceContext.InstanceView.InstanceId);
      // When the lock is lost, the instance handle is also freed before the exception is returned.
      if (exception is InstanceLockLostException)
      {
        base.InstancePersistenceContext.InstanceHandle.Free();
      }
      // Instance data is read only when no exception resulted, and only after the scope has been
      // disposed.
      if (exception == null)
      {
        this.LoadInstanceData(surrogateInstanceId, isCompleted, connection);
      }
      return exception;
    }

    /// <summary>
    /// Rows arrive ordered by ChangeTime, so a later change to a name overwrites an earlier one,
    /// and a DeletedMetadataValue removes the name. For example, setting A and then deleting A
    /// leaves A absent.
    /// </summary>
    private void ApplyMetadataChanges(DbDataReader reader, Dictionary<XName, InstanceValue> metadata)
    {
      while (reader.Read())
      {
        InstanceEncodingOption encodingOption = (InstanceEncodingOption) reader.GetByte(0);
        byte[] serializedChange = (byte[]) reader.GetValue(1);
        foreach (KeyValuePair<XName, InstanceValue> pair in SerializationUtilities.DeserializeMetadataPropertyBag(serializedChange, encodingOption))
        {
          XName key = pair.Key;
          InstanceValue instanceValue = pair.Value;
          if (instanceValue.Value is DeletedMetadataValue)
          {
            metadata.Remove(key);
          }
          else
          {
            metadata[key] = instanceValue;
          }
        }
      }
    }

    /// <summary>
    /// Each row goes to the associated or completed dictionary according to its IsAssociated flag.
    /// A null Properties column gives an empty metadata dictionary, and a repeated id replaces the
    /// earlier entry.
    /// </summary>
    private void ReadKeys(DbDataReader reader, Dictionary<Guid, IDictionary<XName, InstanceValue>> associated, Dictionary<Guid, IDictionary<XName, InstanceValue>> completed)
    {
      while (reader.Read())
      {
        Guid key;
        Guid.TryParse(reader.GetString(0), out key);
        bool isAssociated = reader.GetBoolean(1);
        InstanceEncodingOption encodingOption = (InstanceEncodingOption) reader.GetByte(2);
        Dictionary<Guid, IDictionary<XName, InstanceValue>> dictionary = isAssociated ? associated : completed;
        if (!reader.IsDBNull(3))
        {
          dictionary[key] = SerializationUtilities.DeserializeKeyMetadata((byte[]) reader.GetValue(3), encodingOption);
        }
        else
        {
          dictionary[key] = new Dictionary<XName, InstanceValue>();
        }
      }
    }

    /// <summary>
    /// Reads the InstancesTable row for the surrogate id; if there is none, it returns without
    /// telling the context anything. Otherwise it binds whatever the context view still lacks,
    /// deserializes data and metadata, gathers keys, and ends with LoadedInstance.
    /// </summary>
    private void LoadInstanceData(long surrogateInstanceId, bool isCompleted, MySqlConnection connection)
    {
      Guid id;
      byte[] bytesPropertyData = null;
      byte[] bytesMetadataData = null;
      byte[] complexPropertyData = null;
      InstanceEncodingOption dataEncodingOption;
      InstanceEncodingOption metadataEncodingOption;
      long version;
      bool isInitialized;
      using (MySqlCommand command = new MySqlCommand("select Id, SurrogateInstanceId, PrimitiveDataProperties,\r\n            ComplexDataProperties, MetadataProperties, DataEncodingOption, MetadataEncodingOption, Version, IsInitialized\r\n          from InstancesTable where SurrogateInstanceId = :p_surrogateInstanceId", connection))
      {
        command.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
        using (DbDataReader reader = command.ExecuteReader())
        {
          if (!reader.Read())
          {
            return;
          }
          Guid.TryParse(reader.GetString(0), out id);
          reader.GetInt64(1);
          bytesPropertyData = reader.IsDBNull(2) ? null : ((byte[]) reader.GetValue(2));
          complexPropertyData = reader.IsDBNull(3) ? null : ((byte[]) reader.GetValue(3));
          bytesMetadataData = reader.IsDBNull(4) ? null : ((byte[]) reader.GetValue(4));
          dataEncodingOption = (InstanceEncodingOption) reader.GetInt32(5);
          metadataEncodingOption = (InstanceEncodingOption) reader.GetInt32(6);
          version = reader.GetInt64(7);
          isInitialized = reader.GetBoolean(8);
        }
      }
      LoadWorkflowByInstanceKeyCommand loadByKeyCommand = base.InstancePersistenceCommand as LoadWorkflowByInstanceKeyCommand;
      if (!base.InstancePersistenceContext.InstanceView.IsBoundToInstance)
      {
        base.InstancePersistenceContext.BindInstance(id);
      }
      if (!base.InstancePersistenceContext.InstanceView.IsBoundToInstanceOwner)
      {
        base.InstancePersistenceContext.BindInstanceOwner(base.StoreLock.LockOwnerId, base.StoreLock.LockOwnerId);
      }
      // The lock is tracked with the row's version before BindAcquiredLock records that same
      // version on the context.
      if (!base.InstancePersistenceContext.InstanceView.IsBoundToLock)
      {
        ((InstanceLockTracking) base.InstancePersistenceContext.UserContext).TrackStoreLock(id, version, this.DependentTransaction);
        base.InstancePersistenceContext.BindAcquiredLock(version);
      }
      this.instanceData = SerializationUtilities.DeserializePropertyBag(bytesPropertyData, complexPropertyData, dataEncodingOption);
      this.instanceMetadata = SerializationUtilities.DeserializeMetadataPropertyBag(bytesMetadataData, metadataEncodingOption);
      // For an instance that is not completed, stored metadata changes are replayed over the
      // deserialized metadata, and key rows are read from KeysTable.
      if (!isCompleted)
      {
        using (MySqlCommand command3 = new MySqlCommand("select EncodingOption, MetadataChange from InstanceMetadataChangesTable where SurrogateInstanceId = :p_surrogateInstanceId order by ChangeTime", connection))
        {
          command3.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
          using (DbDataReader reader2 = command3.ExecuteReader())
          {
            this.ApplyMetadataChanges(reader2, this.instanceMetadata);
          }
        }
        using (MySqlCommand command4 = new MySqlCommand("select Id, IsAssociated, EncodingOption, Properties from KeysTable where SurrogateInstanceId = :p_surrogateInstanceId", connection))
        {
          command4.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
          using (DbDataReader reader3 = command4.ExecuteReader())
          {
            this.ReadKeys(reader3, this.associatedKeys, this.completedKeys);
          }
        }
      }
      else if (loadByKeyCommand != null)
      {
        // For a completed instance loaded by key, KeysTable is not read: the command's keys to
        // associate stand in, and the lookup key is added with empty metadata and reported to the
        // context if it is absent.
        foreach (KeyValuePair<Guid, IDictionary<XName, InstanceValue>> pair in loadByKeyCommand.InstanceKeysToAssociate)
        {
          this.associatedKeys.Add(pair.Key, pair.Value);
        }
        if (!this.associatedKeys.ContainsKey(loadByKeyCommand.LookupInstanceKey))
        {
          base.InstancePersistenceContext.AssociatedInstanceKey(loadByKeyCommand.LookupInstanceKey);
          this.associatedKeys.Add(loadByKeyCommand.LookupInstanceKey, new Dictionary<XName, InstanceValue>());
        }
      }
      // In either case, each key the command asks to associate is reported to the context, along
      // with every metadata value supplied for it.
      if (loadByKeyCommand != null)
      {
        foreach (KeyValuePair<Guid, IDictionary<XName, InstanceValue>> pair2 in loadByKeyCommand.InstanceKeysToAssociate)
        {
          base.InstancePersistenceContext.AssociatedInstanceKey(pair2.Key);
          if (pair2.Value != null)
          {
            foreach (KeyValuePair<XName, InstanceValue> pair3 in pair2.Value)
            {
              base.InstancePersistenceContext.WroteInstanceKeyMetadataValue(pair2.Key, pair3.Key, pair3.Value);
            }
          }
        }
      }
      // The row's IsInitialized flag selects the reported state: Initialized when set,
      // Uninitialized otherwise.
      base.InstancePersistenceContext.LoadedInstance(isInitialized ? InstanceState.Initialized : InstanceState.Uninitialized, this.instanceData, this.instanceMetadata, this.associatedKeys, this.completedKeys);
    }
  }
}
