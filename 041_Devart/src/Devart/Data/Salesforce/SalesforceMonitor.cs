/*
 * A designer-visible monitor component that, once activated, becomes the one process-wide target
 * for trace notifications from the Salesforce provider. The active instance is held through a
 * static weak reference, so at most one monitor is active at a time. The static Notify methods
 * pass events to DbMonitor with whatever SingletonInstance holds at the moment of the call, which
 * may be null. GetParameterInfo replaces the generic parameter type name with the
 * Salesforce-specific one.
 */
using Devart.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
namespace Devart.Data.Salesforce
{
    [ToolboxBitmap(typeof(SalesforceMonitor), "Images.SalesforceMonitor.bmp")]
    [ToolboxItem(true)]
    [Designer("Devart.Common.Design.DbMonitorDesigner, Devart.Data.Design")]
    [ResourceKey("DbMonitor_Description")]
    [DesignTimeVisible(true)]
    public sealed class SalesforceMonitor :
        DbMonitorHelper
    {
        /// <summary>
        /// Shared by all instances. Only the monitor stored here counts as active.
        /// </summary>
        private static WeakReference singletonReference;

        internal static SalesforceMonitor SingletonInstance
        {
            get
            {
                return (SalesforceMonitor)Utils.GetWeakTarget(singletonReference);
            }
            set
            {
                Utils.SetWeakTarget(ref singletonReference, value);
            }
        }

        public override bool IsActive
        {
            get
            {
                // Active means being the stored instance, so activating another monitor makes this
                // one report false.
                return SalesforceMonitor.SingletonInstance == this;
            }
            set
            {
                SalesforceMonitor current;
                bool isActive = (current = SalesforceMonitor.SingletonInstance) == this;
                // Returns early when the state already matches, so SetMonitorActive runs only on a
                // real change.
                if (isActive == value)
                    return;
                this.SetMonitorActive(value);
                // Switching on replaces any previously stored monitor. Switching off is only
                // reached when this instance is the stored one, so it clears the field.
                SalesforceMonitor.SingletonInstance = value ? this : (SalesforceMonitor)null;
            }
        }

        protected override string ProductName
        {
            get
            {
                return "dotConnect for Salesforce";
            }
        }

        protected override bool DbMonitorAppAvailable
        {
            get
            {
                return true;
            }
        }

        protected override void GetParameterInfo(IDbDataParameter parameter, out string name, out string dbType, out string direction, out string value)
        {
            base.GetParameterInfo(parameter, out name, out dbType, out direction, out value);
            // Overrides the base type name with SalesforceType. The cast throws
            // InvalidCastException for any parameter that is not a SalesforceParameter.
            dbType = ((SalesforceParameter)parameter).SalesforceType.ToString();
        }

        internal static void NotifyDisconnect(MonitorTracePoint tracePoint, object connection)
        {
            // Each Notify method reads SingletonInstance when it is called, so events raised while
            // no monitor is active are handed over with a null monitor.
            Devart.Common.DbMonitor.OnDisconnect(SalesforceMonitor.SingletonInstance, tracePoint, connection);
        }

        internal static void NotifyExecute(MonitorTracePoint tracePoint, IDbCommand command, string text, int recordsAffected)
        {
            Devart.Common.DbMonitor.OnExecute(SalesforceMonitor.SingletonInstance, tracePoint, command, text, recordsAffected);
        }

        internal static void NotifyPrepare(MonitorTracePoint tracePoint, IDbCommand command, string text)
        {
            Devart.Common.DbMonitor.OnPrepare(SalesforceMonitor.SingletonInstance, tracePoint, command, text);
        }

        internal static void NotifyError(Exception exception, SalesforceInternalConnection connection)
        {
            Devart.Common.DbMonitor.OnError(SalesforceMonitor.SingletonInstance, exception, connection);
        }

        internal static void NotifyCommit(MonitorTracePoint tracePoint, SalesforceConnection connection)
        {
            Devart.Common.DbMonitor.OnCommit(SalesforceMonitor.SingletonInstance, tracePoint, (IDbConnection)connection);
        }

        internal static void NotifyRollback(MonitorTracePoint tracePoint, SalesforceConnection connection)
        {
            Devart.Common.DbMonitor.OnRollback(SalesforceMonitor.SingletonInstance, tracePoint, (IDbConnection)connection);
        }

    }
}
