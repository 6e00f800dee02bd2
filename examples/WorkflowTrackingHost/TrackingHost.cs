using System;
using System.Activities;
using System.Activities.Tracking;
using System.ServiceModel.Activities;
using Devart.Data.MySql.Activities.Description;

namespace WorkflowTrackingHost
{
  // Does a workflow service host's part: applies the tracking behavior to the host, then, as the runtime does
  // while one instance runs, hands its tracking records to the host's extensions.
  public static class TrackingHost
  {
    public static void RunWorkflow(string connectionString, Guid instanceId)
    {
      var host = new WorkflowServiceHost(new Activity { DisplayName = "Order" });
      // The behavior is applied before the first record is tracked, so whatever it adds to the
      // host's extensions is in place for all five records.
      new MySqlTrackingBehavior(connectionString).ApplyDispatchBehavior(null, host);
      var activity = new ActivityInfo { Id = "1", InstanceId = "1", Name = "Order", TypeName = "Order.Activity" };
      var step = new ActivityInfo { Id = "1.1", InstanceId = "2", Name = "Ship", TypeName = "Order.Ship" };
      // Post-increment numbers the records in the order they are tracked: Started 0, scheduled 1,
      // Closed 2, Shipped 3, Completed 4.
      long number = 0;
      Track(host, new WorkflowInstanceRecord(instanceId, "Order", "Started") { RecordNumber = number++ });
      Track(host, new ActivityScheduledRecord { InstanceId = instanceId, RecordNumber = number++, Activity = activity, Child = step });
      var state = new ActivityStateRecord { InstanceId = instanceId, RecordNumber = number++, Activity = step, State = "Closed" };
      state.Arguments["Quantity"] = 3;
      state.Variables["Address"] = "Main St";
      Track(host, state);
      var custom = new CustomTrackingRecord("Shipped") { InstanceId = instanceId, RecordNumber = number++, Activity = step };
      custom.Annotations["Carrier"] = "Post";
      Track(host, custom);
      Track(host, new WorkflowInstanceRecord(instanceId, "Order", "Completed") { RecordNumber = number++ });
    }

    private static void Track(WorkflowServiceHost host, TrackingRecord record)
    {
      // Each record is given a 30-second timeout.
      host.WorkflowExtensions.Track(record, TimeSpan.FromSeconds(30));
    }
  }
}
