using System;
using System.ComponentModel;
using System.Configuration;
using System.ServiceModel.Configuration;
using Devart.Common.WorkflowFoundation.DurableInstancing;

namespace Devart.Common.WorkflowFoundation.Configuration
{
  // The config element of an instance store behavior: the connection string (given, named, or the store's
  // default name) and the store's settings.
  public abstract class DbInstanceStoreElement : BehaviorExtensionElement
  {
    private const string connectionStringParameter = "connectionString";
    private const string connectionStringNameParameter = "connectionStringName";
    private const string hostLockRenewalPeriodParameter = "hostLockRenewalPeriod";
    private const string instanceEncodingOptionParameter = "instanceEncodingOption";
    private const string instanceCompletionActionParameter = "instanceCompletionAction";
    private const string instanceLockedExceptionActionParameter = "instanceLockedExceptionAction";
    private const string runnableInstancesDetectionPeriodParameter = "runnableInstancesDetectionPeriod";

    [ConfigurationProperty(connectionStringParameter, IsRequired = false)]
    public string ConnectionString
    {
      get { return (string)base[connectionStringParameter]; }
      set { base[connectionStringParameter] = value; }
    }

    [ConfigurationProperty(connectionStringNameParameter, IsRequired = false)]
    public string ConnectionStringName
    {
      get { return (string)base[connectionStringNameParameter]; }
      set { base[connectionStringNameParameter] = value; }
    }

    /// <summary>
    /// "00:00:30" is 30 seconds, the same as the behavior's defaultHostRenewalPeriod.
    /// </summary>
    [ConfigurationProperty(hostLockRenewalPeriodParameter, DefaultValue = "00:00:30")]
    [TypeConverter(typeof(InfiniteTimeSpanConverter))]
    public TimeSpan HostLockRenewalPeriod
    {
      get { return (TimeSpan)base[hostLockRenewalPeriodParameter]; }
      set { base[hostLockRenewalPeriodParameter] = value; }
    }

    /// <summary>
    /// "00:00:05" is 5 seconds, the same as the behavior's defaultRunnableInstancesDetectionPeriod.
    /// </summary>
    [ConfigurationProperty(runnableInstancesDetectionPeriodParameter, DefaultValue = "00:00:05")]
    [TypeConverter(typeof(InfiniteTimeSpanConverter))]
    public TimeSpan RunnableInstancesDetectionPeriod
    {
      get { return (TimeSpan)base[runnableInstancesDetectionPeriodParameter]; }
      set { base[runnableInstancesDetectionPeriodParameter] = value; }
    }

    [ConfigurationProperty(instanceEncodingOptionParameter, DefaultValue = InstanceEncodingOption.GZip)]
    public InstanceEncodingOption InstanceEncodingOption
    {
      get { return (InstanceEncodingOption)base[instanceEncodingOptionParameter]; }
      set { base[instanceEncodingOptionParameter] = value; }
    }

    [ConfigurationProperty(instanceCompletionActionParameter, DefaultValue = InstanceCompletionAction.DeleteAll)]
    public InstanceCompletionAction InstanceCompletionAction
    {
      get { return (InstanceCompletionAction)base[instanceCompletionActionParameter]; }
      set { base[instanceCompletionActionParameter] = value; }
    }

    [ConfigurationProperty(instanceLockedExceptionActionParameter, DefaultValue = InstanceLockedExceptionAction.NoRetry)]
    public InstanceLockedExceptionAction InstanceLockedExceptionAction
    {
      get { return (InstanceLockedExceptionAction)base[instanceLockedExceptionActionParameter]; }
      set { base[instanceLockedExceptionActionParameter] = value; }
    }

    /// <summary>
    /// Always receives the connection string text itself, never a name.
    /// </summary>
    protected abstract object CreateInstanceStoreBehavior(string connectionString);

    /// <summary>
    /// Derived elements override this to give their own default name, used when neither attribute
    /// is set.
    /// </summary>
    protected virtual string defaultConnectionStringName
    {
      get { return "DefaultDbInstanceStoreConnectionString"; }
    }

    protected override object CreateBehavior()
    {
      // An empty attribute counts as unset. Precedence is: the explicit string, then the given
      // name, then the default name.
      if (!string.IsNullOrEmpty(ConnectionString) && !string.IsNullOrEmpty(ConnectionStringName))
        throw new InvalidOperationException("Cannot specify both connectionString and connectionStringName properties.");
      if (!string.IsNullOrEmpty(ConnectionString))
        return CreateInstanceStoreBehavior(ConnectionString);
      string name = string.IsNullOrEmpty(ConnectionStringName) ? defaultConnectionStringName : ConnectionStringName;
      // The indexer returns null for an unknown name. So with neither attribute set and no entry
      // under the default name, the error below is raised.
      ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
      if (settings == null)
        throw new InvalidOperationException("Need to specify either connectionString or connectionStringName property.");
      return CreateInstanceStoreBehavior(settings.ConnectionString);
    }
  }
}
