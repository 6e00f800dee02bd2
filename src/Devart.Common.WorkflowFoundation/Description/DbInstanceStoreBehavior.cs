using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Activities;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Devart.Common.WorkflowFoundation.DurableInstancing;

namespace Devart.Common.WorkflowFoundation.Description
{
  // Puts the derived behavior's instance store into the workflow service host, with the settings given here.
  public abstract class DbInstanceStoreBehavior : IServiceBehavior
  {
    /// <summary>
    /// 30 s and 5 s, the same as the defaults of the config element.
    /// </summary>
    protected static readonly TimeSpan defaultHostRenewalPeriod = TimeSpan.FromSeconds(30);
    protected static readonly TimeSpan defaultRunnableInstancesDetectionPeriod = TimeSpan.FromSeconds(5);

    /// <summary>
    /// The derived behavior must assign this before any property is used, since every property
    /// forwards to it.
    /// </summary>
    protected DbInstanceStore instanceStore;

    public string ConnectionString
    {
      get { return instanceStore.ConnectionString; }
      set { instanceStore.ConnectionString = value; }
    }

    public TimeSpan HostLockRenewalPeriod
    {
      get { return instanceStore.HostLockRenewalPeriod; }
      set { instanceStore.HostLockRenewalPeriod = value; }
    }

    public TimeSpan RunnableInstancesDetectionPeriod
    {
      get { return instanceStore.RunnableInstancesDetectionPeriod; }
      set { instanceStore.RunnableInstancesDetectionPeriod = value; }
    }

    public InstanceEncodingOption InstanceEncodingOption
    {
      get { return instanceStore.InstanceEncodingOption; }
      set { instanceStore.InstanceEncodingOption = value; }
    }

    public InstanceCompletionAction InstanceCompletionAction
    {
      get { return instanceStore.InstanceCompletionAction; }
      set { instanceStore.InstanceCompletionAction = value; }
    }

    public InstanceLockedExceptionAction InstanceLockedExceptionAction
    {
      get { return instanceStore.InstanceLockedExceptionAction; }
      set { instanceStore.InstanceLockedExceptionAction = value; }
    }

    public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
      Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
    {
    }

    public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
    {
      if (serviceHostBase == null)
        throw new ArgumentNullException("serviceHostBase");
      // Only a WorkflowServiceHost gets the store; any other host is passed over without error.
      var host = serviceHostBase as WorkflowServiceHost;
      if (host != null)
        host.DurableInstancingOptions.InstanceStore = instanceStore;
    }

    public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
    {
    }
  }
}
