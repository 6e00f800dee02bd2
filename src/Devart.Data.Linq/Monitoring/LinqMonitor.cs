using System;

namespace Devart.Data.Linq.Monitoring
{
  public enum MonitorEventType { OpenConnection, CloseConnection, ExecuteCommand, Error }

  public class MonitorEventArgs : EventArgs
  {
    public MonitorEventArgs(MonitorEventType eventType, string description)
    {
      EventType = eventType;
      Description = description;
    }

    public MonitorEventType EventType { get; private set; }
    public string Description { get; private set; }
  }

  public delegate void MonitorEventHandler(object sender, MonitorEventArgs e);

  // Traces the runtime's events (connections opened, commands run) to its handlers while it is active.
  public class LinqMonitor
  {
    /// <summary>
    /// Static, so all data contexts trace to one monitor.
    /// </summary>
    private static LinqMonitor singletonInstance;
    private bool isActive;

    public static LinqMonitor SingletonInstance
    {
      get { return singletonInstance; }
    }

    public bool UseApp { get; set; }

    // The active monitor is the one the runtime traces to.
    public bool IsActive
    {
      get { return isActive; }
      set
      {
        // Activating a monitor replaces any other as the one traced to, though that other keeps
        // IsActive true. Deactivating clears the slot only when this monitor holds it.
        isActive = value;
        if (value)
          singletonInstance = this;
        else if (singletonInstance == this)
          singletonInstance = null;
      }
    }

    public event MonitorEventHandler TraceEvent;

    internal static void Trace(object sender, MonitorEventType eventType, string description)
    {
      // Read once into a local, so the check and the call use the same monitor.
      LinqMonitor monitor = singletonInstance;
      if (monitor != null && monitor.TraceEvent != null)
        monitor.TraceEvent(sender, new MonitorEventArgs(eventType, description));
    }
  }
}
