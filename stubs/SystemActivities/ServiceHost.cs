// Stand-in for the workflow service host (System.ServiceModel.Activities, not in Mono), written from the
// service behaviors that configure it: the hosted activity, the extensions each workflow instance gets,
// the runtime's part of handing every tracking record to the tracking participants among them, and the
// instance store it persists workflow instances to.
using System;
using System.Activities;
using System.Activities.Tracking;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace System.Activities
{
  public class Activity
  {
    public string DisplayName { get; set; }
  }
}

namespace System.Activities.Hosting
{
  public class WorkflowInstanceExtensionManager
  {
    private readonly List<object> extensions = new List<object>();

    public void Add(object singletonExtension)
    {
      extensions.Add(singletonExtension);
    }

    // What the runtime does with each record an instance emits.
    public void Track(TrackingRecord record, TimeSpan timeout)
    {
      foreach (object extension in extensions)
        if (extension is TrackingParticipant participant)
          participant.Track(record, timeout);
    }
  }
}

namespace System.ServiceModel.Activities
{
  public class WorkflowServiceHost : ServiceHostBase
  {
    public WorkflowServiceHost(Activity activity)
    {
      Activity = activity;
    }

    public Activity Activity { get; }

    public System.ServiceModel.Activities.DurableInstancingOptions DurableInstancingOptions { get; } = new System.ServiceModel.Activities.DurableInstancingOptions();

    public System.Activities.Hosting.WorkflowInstanceExtensionManager WorkflowExtensions { get; } = new System.Activities.Hosting.WorkflowInstanceExtensionManager();

    protected override ServiceDescription CreateDescription(out IDictionary<string, ContractDescription> implementedContracts)
    {
      implementedContracts = new Dictionary<string, ContractDescription>();
      return new ServiceDescription();
    }
  }
}

namespace System.ServiceModel.Activities
{
  // Where the host keeps the instance store its workflow instances persist to.
  public sealed class DurableInstancingOptions
  {
    public System.Runtime.DurableInstancing.InstanceStore InstanceStore { get; set; }
  }
}

namespace System.ServiceModel.Activities.Tracking.Configuration
{
  public class TrackingSection : System.Configuration.ConfigurationSection
  {
    public List<TrackingProfile> TrackingProfiles { get; } = new List<TrackingProfile>();
  }
}
