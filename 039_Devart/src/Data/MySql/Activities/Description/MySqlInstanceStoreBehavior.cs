/*
 * Builds the instance-store behavior around a MySqlInstanceStore. MySqlInstanceStoreElement
 * creates it from configuration and then assigns the connection string and the other store
 * settings to it.
 */
using Devart.Data.MySql;
using Devart.Data.MySql.Activities.Configuration;
using Devart.Data.MySql.DurableInstancing;
using Devart.Common;
using Devart.Common.WorkflowFoundation.Configuration;
using Devart.Common.WorkflowFoundation.DurableInstancing;
using Devart.Common.WorkflowFoundation.Description;

namespace Devart.Data.MySql.Activities.Description
{
  /// <summary>
  /// Class describing Instance Store settings that will be applied to newly created instances of workflows.
  /// </summary>
  public class MySqlInstanceStoreBehavior : DbInstanceStoreBehavior
  {
    public MySqlInstanceStoreBehavior()
      : this(null)
    { }

    public MySqlInstanceStoreBehavior(string connectionString)
    {
      // The store starts with fixed defaults: GZip encoding, DeleteAll on completion, NoRetry on a
      // locked instance, the base-class periods, and run commands enqueued. A null
      // connectionString from the parameterless constructor is passed through unchanged.
      instanceStore = new MySqlInstanceStore(connectionString) { 
        InstanceEncodingOption = InstanceEncodingOption.GZip,
        InstanceCompletionAction = InstanceCompletionAction.DeleteAll,
        InstanceLockedExceptionAction = InstanceLockedExceptionAction.NoRetry, 
        HostLockRenewalPeriod = defaultHostRenewalPeriod,
        RunnableInstancesDetectionPeriod = defaultRunnableInstancesDetectionPeriod,
        EnqueueRunCommands = true
      };
    }
  }
}
