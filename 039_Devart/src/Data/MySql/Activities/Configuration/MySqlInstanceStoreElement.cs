using System;
using System.Configuration;

using Devart.Data.MySql;
using Devart.Data.MySql.Activities.Description;
using Devart.Common.WorkflowFoundation.DurableInstancing;
using Devart.Common.WorkflowFoundation.Configuration;

namespace Devart.Data.MySql.Activities.Configuration
{
  /// <summary>
  /// Configuration element describing Instance Store settings that will be applied to newly created instances of workflows.
  /// </summary>  
  public class MySqlInstanceStoreElement : DbInstanceStoreElement
  {
    public MySqlInstanceStoreElement()
    {
    }

    /// <summary>
    /// Creates the instance of the MySqlInstanceStoreBehavior class.
    /// </summary>
    /// <param name="connectionString">Connection string.</param>
    /// <returns>An instance of the MySqlInstanceStoreBehavior class.</returns>
    protected override object CreateInstanceStoreBehavior(string connectionString)
    {
      // Every setting is copied from the configuration element, so its values replace the defaults
      // that the behavior's constructor puts on the store. The one exception is
      // EnqueueRunCommands, which is not copied here.
      var behavior = new MySqlInstanceStoreBehavior();
      behavior.ConnectionString = connectionString;
      behavior.HostLockRenewalPeriod = HostLockRenewalPeriod;
      behavior.InstanceEncodingOption = InstanceEncodingOption;
      behavior.InstanceCompletionAction = InstanceCompletionAction;
      behavior.InstanceLockedExceptionAction = InstanceLockedExceptionAction;
      behavior.RunnableInstancesDetectionPeriod = RunnableInstancesDetectionPeriod;
      return behavior;
    }

    /// <summary>
    /// Gets the type of the MySqlInstanceStoreBehavior class.
    /// </summary>    
    public override Type BehaviorType
    {
      get { return typeof(MySqlInstanceStoreBehavior); }
    }

    /// <summary>
    /// Gets the default name of the connection string.
    /// </summary>
    /// <value>The default name of the connection string.</value>
    protected override string defaultConnectionStringName
    {
      // Renaming this value changes the connection string entry that existing configuration files
      // must provide under this name.
      get { return "DefaultMySqlInstanceStoreConnectionString"; }
    }
  }
}
