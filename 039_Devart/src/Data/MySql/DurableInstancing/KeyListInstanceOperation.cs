/*
 * Loads a workflow instance by an instance key, reusing the base load but changing two steps:
 * BindLoadCommand reads the key-based command, picks the operation kind and records the keys to
 * associate, and SaveKeys then saves that recorded list in place of its argument. The base
 * ExecuteOperation binds before it saves, so the list is set by the time it is saved.
 */
namespace Devart.Data.MySql.DurableInstancing
{
  using Devart.Common.WorkflowFoundation.DurableInstancing;
  using System;
  using System.Activities.DurableInstancing;
  using System.Collections.Generic;
  using System.Data.Common;
  using System.Runtime.DurableInstancing;
  using System.Transactions;

  internal sealed class KeyListInstanceOperation : SqlInstanceOperation
  {
    private List<CorrelationKey> keysToAssociate;

    public KeyListInstanceOperation(InstancePersistenceContext context, InstancePersistenceCommand command,
      MySqlInstanceStore store, DbInstanceStoreLock storeLock,
      Transaction currentTransaction,
      TimeSpan timeout, AsyncCallback callback, object state) :
      base(context, command, store, storeLock, currentTransaction, timeout, callback, state) {}

    protected override int SaveKeys(MySqlConnection connection, long surrogateId, List<CorrelationKey> keys)
    {
      // The keys argument is ignored. With exactly one recorded key, that key is inserted and
      // associated; otherwise the base returns 0.
      return base.SaveKeys(connection, surrogateId, this.keysToAssociate);
    }

    protected override void BindLoadCommand(DbCommand command)
    {
      LoadWorkflowByInstanceKeyCommand instanceCommand = base.InstancePersistenceCommand as LoadWorkflowByInstanceKeyCommand;
      StoredProcedureKind operationType = instanceCommand.AcceptUninitializedInstance ? StoredProcedureKind.Create : StoredProcedureKind.Delete;
      Guid lookupInstanceKey = instanceCommand.LookupInstanceKey;
      this.keysToAssociate = CorrelationKey.BuildKeyList(instanceCommand.InstanceKeysToAssociate, base.Store.InstanceEncodingOption);
      Guid associateInstanceKeyToInstanceId = instanceCommand.AssociateInstanceKeyToInstanceId;
      // The lookup key is the key to load by, and the id to associate the keys with is passed as
      // the instance id.
      this.BindLoadParameters(command, operationType, lookupInstanceKey, associateInstanceKeyToInstanceId);
    }
  }
}
