using System;
using System.Activities.DurableInstancing;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.DurableInstancing;
using System.Transactions;
using System.Xml.Linq;
using Devart.Common.WorkflowFoundation.DurableInstancing;

namespace Devart.Data.MySql.DurableInstancing
{
  // Saves a workflow instance: the SaveInstance procedure writes the instance row (taking the instance's lock
  // for this owner on the first save, checking it on later ones), then the instance keys and the metadata
  // change are written, and the context learns what the database now holds.
  internal sealed class SaveWorkflowAsyncResult : MySqlStoreCommand
  {
    /// <summary>
    /// The procedure returns its three results through user variables, so the trailing SELECT reads
    /// them back as one row. The reader below relies on this column order.
    /// </summary>
    private const string SaveInstanceSql = "CALL SaveInstance(:p_instanceId, :p_surrogateLockOwnerId, :p_handleInstanceVersion, :p_handleIsBoundToLock, " +
      ":p_primitiveDataProperties, :p_complexDataProperties, :p_wOPrimitiveDataProperties, :p_wOComplexDataProperties, :p_metadataProperties, " +
      ":p_metadataIsConsistent, :p_encodingOption, :p_unlockInstance, :p_isReadyToRun, :p_isCompleted, :p_deleteOnComplete, :p_executionStatus, " +
      ":p_lastMachineRunOn, :p_workflowHostType, :p_siteName, :p_relativeApplicationPath, :p_relativeServicePath, " +
      "@p_result, @p_instanceVersion, @p_surrogateInstanceId); SELECT @p_result, @p_instanceVersion, @p_surrogateInstanceId";

    public SaveWorkflowAsyncResult(InstancePersistenceContext context, InstancePersistenceCommand command, MySqlInstanceStore store,
      DbInstanceStoreLock storeLock, Transaction currentTransaction, TimeSpan timeout, AsyncCallback callback, object state)
      : base(context, command, store, storeLock, currentTransaction, timeout, callback, state)
    {
    }

    protected override Exception ExecuteOperation(MySqlConnection connection)
    {
      var saveCommand = (SaveWorkflowCommand)InstancePersistenceCommand;
      var view = InstancePersistenceContext.InstanceView;
      // When the row is deleted on completion, the keys and the metadata change aren't written
      // afterwards.
      bool deleteOnComplete = saveCommand.CompleteInstance && Store.InstanceCompletionAction == InstanceCompletionAction.DeleteAll;
      ArraySegment<byte>[] data = SerializationUtilities.SerializePropertyBag(saveCommand.InstanceData, Store.InstanceEncodingOption);
      ArraySegment<byte> metadata = SerializationUtilities.SerializeMetadataPropertyBag(saveCommand, InstancePersistenceContext, Store.InstanceEncodingOption);
      // With consistency None, the full metadata goes into the instance row. Otherwise NULL is
      // sent there and only the change is inserted below.
      bool metadataIsConsistent = view.InstanceMetadataConsistency == InstanceValueConsistency.None;

      int result;
      long instanceVersion = 0;
      long surrogateInstanceId = 0;
      using (var command = new MySqlCommand(SaveInstanceSql, connection))
      {
        command.Parameters.Add("p_instanceId", view.InstanceId);
        command.Parameters.Add("p_surrogateLockOwnerId", StoreLock.SurrogateLockOwnerId);
        command.Parameters.Add("p_handleInstanceVersion", InstancePersistenceContext.InstanceVersion);
        command.Parameters.Add("p_handleIsBoundToLock", view.IsBoundToLock);
        // The four segments are sent in the serializer's order: primitive, complex, write-only
        // primitive, write-only complex. Bytes sends NULL for a segment with no array.
        command.Parameters.Add("p_primitiveDataProperties", Bytes(data[0]));
        command.Parameters.Add("p_complexDataProperties", Bytes(data[1]));
        command.Parameters.Add("p_wOPrimitiveDataProperties", Bytes(data[2]));
        command.Parameters.Add("p_wOComplexDataProperties", Bytes(data[3]));
        command.Parameters.Add("p_metadataProperties", metadataIsConsistent ? Bytes(metadata) : DBNull.Value);
        command.Parameters.Add("p_metadataIsConsistent", metadataIsConsistent);
        command.Parameters.Add("p_encodingOption", (int)Store.InstanceEncodingOption);
        command.Parameters.Add("p_unlockInstance", saveCommand.UnlockInstance);
        // The instance is ready to run only when the status reads Executing; a missing or deleted
        // status counts as not ready.
        command.Parameters.Add("p_isReadyToRun", Text(saveCommand.InstanceData, SqlWorkflowInstanceStoreConstants.StatusPropertyName) == "Executing");
        command.Parameters.Add("p_isCompleted", saveCommand.CompleteInstance);
        command.Parameters.Add("p_deleteOnComplete", deleteOnComplete);
        command.Parameters.Add("p_executionStatus", (object)Text(saveCommand.InstanceData, SqlWorkflowInstanceStoreConstants.StatusPropertyName) ?? DBNull.Value);
        command.Parameters.Add("p_lastMachineRunOn", SqlWorkflowInstanceStoreConstants.MachineName);
        // An empty host type is stored as NULL.
        command.Parameters.Add("p_workflowHostType", Store.WorkflowHostType != Guid.Empty ? (object)Store.WorkflowHostType : DBNull.Value);
        command.Parameters.Add("p_siteName", (object)Text(saveCommand.InstanceMetadataChanges, WorkflowServiceNamespace.SiteName) ?? DBNull.Value);
        command.Parameters.Add("p_relativeApplicationPath", (object)Text(saveCommand.InstanceMetadataChanges, WorkflowServiceNamespace.RelativeApplicationPath) ?? DBNull.Value);
        command.Parameters.Add("p_relativeServicePath", (object)Text(saveCommand.InstanceMetadataChanges, WorkflowServiceNamespace.RelativeServicePath) ?? DBNull.Value);
        using (DbDataReader reader = command.ExecuteReader())
        {
          reader.Read();
          // A NULL version or surrogate id leaves its value at 0.
          result = Convert.ToInt32(reader.GetValue(0));
          if (!reader.IsDBNull(1))
            instanceVersion = Convert.ToInt64(reader.GetValue(1));
          if (!reader.IsDBNull(2))
            surrogateInstanceId = Convert.ToInt64(reader.GetValue(2));
        }
      }
      // 0 means success, and each later step runs only while the result stays 0.
      if (result == 0 && !deleteOnComplete)
        result = SaveKeys(connection, saveCommand, surrogateInstanceId);
      if (result == 0 && !deleteOnComplete && !metadataIsConsistent && metadata.Array != null)
      {
        using (var command = new MySqlCommand("insert into InstanceMetadataChangesTable (SurrogateInstanceId, EncodingOption, MetadataChange) values (:p_surrogateInstanceId, :p_encodingOption, :p_metadataChange)", connection))
        {
          command.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
          command.Parameters.Add("p_encodingOption", (int)Store.InstanceEncodingOption);
          command.Parameters.Add("p_metadataChange", Bytes(metadata));
          command.ExecuteNonQuery();
        }
      }

      // A non-zero result becomes an exception that is returned, not thrown, and the context is
      // not told of any change.
      Exception exception = StoreUtilities.CheckResult(InstancePersistenceCommand.Name, (CommandResult)result, view.InstanceId);
      if (exception != null)
        return exception;

      var lockTracking = (InstanceLockTracking)InstancePersistenceContext.UserContext;
      // The first save takes the lock, so the version the procedure returned is bound and tracked
      // only now.
      if (!view.IsBoundToLock)
      {
        lockTracking.TrackStoreLock(view.InstanceId, instanceVersion, DependentTransaction);
        InstancePersistenceContext.BindAcquiredLock(instanceVersion);
      }
      if (saveCommand.InstanceData.Count > 0)
        InstancePersistenceContext.PersistedInstance(saveCommand.InstanceData);
      // Only changes the view doesn't already show are reported: new keys, keys not yet completed,
      // and keys still held.
      foreach (var key in saveCommand.InstanceKeysToAssociate)
        if (!view.InstanceKeys.ContainsKey(key.Key))
          InstancePersistenceContext.AssociatedInstanceKey(key.Key);
      foreach (Guid key in saveCommand.InstanceKeysToComplete)
        if (view.InstanceKeys.ContainsKey(key) && view.InstanceKeys[key].InstanceKeyState != InstanceKeyState.Completed)
          InstancePersistenceContext.CompletedInstanceKey(key);
      foreach (Guid key in saveCommand.InstanceKeysToFree)
        if (view.InstanceKeys.ContainsKey(key))
          InstancePersistenceContext.UnassociatedInstanceKey(key);
      foreach (var pair in saveCommand.InstanceMetadataChanges)
        InstancePersistenceContext.WroteInstanceMetadataValue(pair.Key, pair.Value);
      if (saveCommand.CompleteInstance)
        InstancePersistenceContext.CompletedInstance();
      // Unlocking or completing ends this owner's hold, so the lock is released and the handle
      // freed.
      if (saveCommand.UnlockInstance || saveCommand.CompleteInstance)
      {
        lockTracking.TrackStoreUnlock(DependentTransaction);
        InstancePersistenceContext.InstanceHandle.Free();
      }
      return null;
    }

    // New keys are associated with the instance, then the keys to complete and to free are marked; the first
    // failing procedure result ends it.
    private int SaveKeys(MySqlConnection connection, SaveWorkflowCommand saveCommand, long surrogateInstanceId)
    {
      foreach (CorrelationKey key in CorrelationKey.BuildKeyList(saveCommand.InstanceKeysToAssociate, Store.InstanceEncodingOption))
      {
        int result = KeyFunction(connection, "AssociateKeys", surrogateInstanceId, key.KeyId, Bytes(key.BinaryData));
        if (result != 0)
          return result;
      }
      foreach (Guid key in saveCommand.InstanceKeysToComplete)
      {
        int result = KeyFunction(connection, "CompleteKeys", surrogateInstanceId, key, null);
        if (result != 0)
          return result;
      }
      foreach (Guid key in saveCommand.InstanceKeysToFree)
      {
        int result = KeyFunction(connection, "FreeKeys", surrogateInstanceId, key, null);
        if (result != 0)
          return result;
      }
      return 0;
    }

    /// <summary>
    /// Each call runs the named procedure for one key; a null keyData is sent as NULL.
    /// </summary>
    private int KeyFunction(MySqlConnection connection, string name, long surrogateInstanceId, Guid keyId, object keyData)
    {
      using (var command = new MySqlCommand(name, connection))
      {
        command.CommandType = CommandType.StoredProcedure;
        command.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
        command.Parameters.Add("p_encodingOption", (int)Store.InstanceEncodingOption);
        command.Parameters.Add("p_singleKeyId", keyId);
        command.Parameters.Add("p_keysToAssociateData", keyData ?? DBNull.Value);
        var returnValue = new MySqlParameter();
        returnValue.Direction = ParameterDirection.ReturnValue;
        command.Parameters.Add(returnValue);
        command.ExecuteNonQuery();
        return Convert.ToInt32(returnValue.Value);
      }
    }

    /// <summary>
    /// This copies just Count bytes from Offset, because the array may be larger. For example,
    /// Offset 4 and Count 10 give the bytes at positions 4 to 13.
    /// </summary>
    private static object Bytes(ArraySegment<byte> segment)
    {
      if (segment.Array == null)
        return DBNull.Value;
      var bytes = new byte[segment.Count];
      Buffer.BlockCopy(segment.Array, segment.Offset, bytes, 0, segment.Count);
      return bytes;
    }

    private static string Text(IDictionary<XName, InstanceValue> values, XName name)
    {
      InstanceValue value;
      // This returns null when the name is missing, the value was deleted, or the value isn't a
      // string.
      return values.TryGetValue(name, out value) && !value.IsDeletedValue ? value.Value as string : null;
    }
  }
}
