using System;
using System.Data.Common;

namespace Devart.Common
{
    public enum MonitorTracePoint
    {
        BeforeEvent,
        AfterEvent,
        Error
    }

    public class MonitorEventArgs : EventArgs
    {
        public MonitorEventArgs(MonitorTracePoint tracePoint, string description, object sender)
        {
            TracePoint = tracePoint;
            Description = description;
            Sender = sender;
        }

        public MonitorTracePoint TracePoint { get; private set; }
        public string Description { get; private set; }
        public object Sender { get; private set; }
    }

    // Reports what the providers' connections, commands and transactions do while a monitor is active.
    public class DbMonitor : System.ComponentModel.Component
    {
        /// <summary>
        /// Count of monitors active across all instances. OnTrace raises nothing while it is zero,
        /// even for a caller that skips the per-monitor check.
        /// </summary>
        private static int active;

        public static event EventHandler<MonitorEventArgs> TraceEvent;

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                // Returning on no change keeps the shared count balanced: setting true twice adds
                // only once, and setting false twice subtracts only once.
                if (value == isActive)
                    return;
                isActive = value;
                // Interlocked keeps the shared count correct when monitors change state on
                // different threads.
                System.Threading.Interlocked.Add(ref active, value ? 1 : -1);
            }
        }

        private bool isActive;

        // The events of one provider's monitor: traced only while that monitor is active.
        protected static void OnExecute(DbMonitor monitor, MonitorTracePoint point, System.Data.IDbCommand command, string commandText, int affectedRows)
        {
            if (monitor != null && monitor.IsActive)
                OnTrace(point, commandText, command);
        }

        protected static void OnPrepare(DbMonitor monitor, MonitorTracePoint point, System.Data.IDbCommand command, string commandText)
        {
            if (monitor != null && monitor.IsActive)
                OnTrace(point, "Prepare: " + commandText, command);
        }

        protected static void OnDisconnect(DbMonitor monitor, MonitorTracePoint point, object connection)
        {
            if (monitor != null && monitor.IsActive)
                OnTrace(point, "Disconnect", connection);
        }

        protected static void OnError(DbMonitor monitor, Exception error, object context)
        {
            // error must be non-null while the monitor is active, since its Message becomes the
            // description.
            if (monitor != null && monitor.IsActive)
                OnTrace(MonitorTracePoint.Error, error.Message, context);
        }

        protected static void OnCommit(DbMonitor monitor, MonitorTracePoint point, System.Data.IDbConnection connection)
        {
            if (monitor != null && monitor.IsActive)
                OnTrace(point, "Commit", connection);
        }

        protected static void OnRollback(DbMonitor monitor, MonitorTracePoint point, System.Data.IDbConnection connection)
        {
            if (monitor != null && monitor.IsActive)
                OnTrace(point, "Rollback", connection);
        }

        internal static void OnTrace(MonitorTracePoint point, string description, object sender)
        {
            // Copying the delegate to a local means a handler removed between the check and the
            // call cannot leave a null to invoke.
            EventHandler<MonitorEventArgs> handler = TraceEvent;
            if (active > 0 && handler != null)
                handler(sender, new MonitorEventArgs(point, description, sender));
        }

        protected override void Dispose(bool disposing)
        {
            // Deactivating here takes this monitor out of the shared count, so a disposed monitor
            // stops keeping tracing on.
            IsActive = false;
            base.Dispose(disposing);
        }
    }
}
