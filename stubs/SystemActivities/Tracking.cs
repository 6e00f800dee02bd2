// Stand-in for the workflow runtime's tracking records and participants (System.Activities.Tracking, not in
// Mono), written from the tracking participants that consume them. The runtime fills the records; here the
// host does (public setters) and hands them to the participants through WorkflowInstanceExtensionManager.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace System.Activities.Tracking
{
  public abstract class TrackingParticipant
  {
    public virtual TrackingProfile TrackingProfile { get; set; }

    protected internal abstract void Track(TrackingRecord record, TimeSpan timeout);
  }

  public class TrackingProfile
  {
    public string Name { get; set; }
    public string ActivityDefinitionId { get; set; }
  }

  public abstract class TrackingRecord
  {
    public Guid InstanceId { get; set; }
    public long RecordNumber { get; set; }
    public DateTime EventTime { get; set; } = DateTime.UtcNow;
    public TraceLevel Level { get; set; } = TraceLevel.Info;
    public IDictionary<string, string> Annotations { get; } = new Dictionary<string, string>();
  }

  public sealed class ActivityInfo
  {
    public string Id { get; set; }
    public string InstanceId { get; set; }
    public string Name { get; set; }
    public string TypeName { get; set; }
  }

  public sealed class ActivityStateRecord : TrackingRecord
  {
    public ActivityInfo Activity { get; set; }
    public string State { get; set; }
    public IDictionary<string, object> Arguments { get; } = new Dictionary<string, object>();
    public IDictionary<string, object> Variables { get; } = new Dictionary<string, object>();
  }

  public sealed class ActivityScheduledRecord : TrackingRecord
  {
    public ActivityInfo Activity { get; set; }
    public ActivityInfo Child { get; set; }
  }

  public sealed class CancelRequestedRecord : TrackingRecord
  {
    public ActivityInfo Activity { get; set; }
    public ActivityInfo Child { get; set; }
  }

  public sealed class BookmarkResumptionRecord : TrackingRecord
  {
    public string BookmarkName { get; set; }
    public Guid BookmarkScope { get; set; }
    public ActivityInfo Owner { get; set; }
    public object Payload { get; set; }
  }

  public class CustomTrackingRecord : TrackingRecord
  {
    public CustomTrackingRecord(string name)
    {
      Name = name;
    }

    public string Name { get; }
    public ActivityInfo Activity { get; set; }
    public IDictionary<string, object> Data { get; } = new Dictionary<string, object>();
  }

  public sealed class FaultPropagationRecord : TrackingRecord
  {
    public ActivityInfo FaultSource { get; set; }
    public ActivityInfo FaultHandler { get; set; }
    public bool IsFaultSource { get; set; }
    public Exception Fault { get; set; }
  }

  public class WorkflowInstanceRecord : TrackingRecord
  {
    public WorkflowInstanceRecord(Guid instanceId, string activityDefinitionId, string state)
    {
      InstanceId = instanceId;
      ActivityDefinitionId = activityDefinitionId;
      State = state;
    }

    public string ActivityDefinitionId { get; }
    public string State { get; }
  }

  public sealed class WorkflowInstanceAbortedRecord : WorkflowInstanceRecord
  {
    public WorkflowInstanceAbortedRecord(Guid instanceId, string activityDefinitionId, string reason)
      : base(instanceId, activityDefinitionId, "Aborted")
    {
      Reason = reason;
    }

    public string Reason { get; }
  }

  public sealed class WorkflowInstanceSuspendedRecord : WorkflowInstanceRecord
  {
    public WorkflowInstanceSuspendedRecord(Guid instanceId, string activityDefinitionId, string reason)
      : base(instanceId, activityDefinitionId, "Suspended")
    {
      Reason = reason;
    }

    public string Reason { get; }
  }

  public sealed class WorkflowInstanceTerminatedRecord : WorkflowInstanceRecord
  {
    public WorkflowInstanceTerminatedRecord(Guid instanceId, string activityDefinitionId, string reason)
      : base(instanceId, activityDefinitionId, "Terminated")
    {
      Reason = reason;
    }

    public string Reason { get; }
  }

  public sealed class WorkflowInstanceUnhandledExceptionRecord : WorkflowInstanceRecord
  {
    public WorkflowInstanceUnhandledExceptionRecord(Guid instanceId, string activityDefinitionId, ActivityInfo faultSource, Exception exception)
      : base(instanceId, activityDefinitionId, "UnhandledException")
    {
      FaultSource = faultSource;
      UnhandledException = exception;
    }

    public ActivityInfo FaultSource { get; }
    public Exception UnhandledException { get; }
  }
}
