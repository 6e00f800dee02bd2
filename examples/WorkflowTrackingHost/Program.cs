using System;

namespace WorkflowTrackingHost
{
  internal static class Program
  {
    // Usage: WorkflowTrackingHost "<connection string of a database holding Scripts/MySqlTracking.sql>"
    private static void Main(string[] args)
    {
      Guid instanceId = Guid.NewGuid();
      TrackingHost.RunWorkflow(args[0], instanceId);
      Console.WriteLine("tracked instance " + instanceId);
    }
  }
}
