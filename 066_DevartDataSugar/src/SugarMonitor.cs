/*
 * Monitor component that sends trace events to at most one active instance per process. The active
 * instance is held through a weak reference, so a monitor nothing else references can be
 * collected, after which tracing reaches no instance. IsActive switches the base monitoring on or
 * off and stores or clears this instance, while the static Trace methods hand whichever instance
 * is current, possibly null, to the base handlers.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;
using System.Data.Common;
using System.Drawing;

using Devart.Common;
using Devart.Data.SqlShim;
using System.Data;

namespace Devart.Data.Sugar
{
  #region SugarMonitor

  [Devart.Common.SugarDescription("DbMonitor_Description")]
  [Designer("Devart.Common.Design.DbMonitorDesigner, Devart.Data.Design")]
  [DesignTimeVisible(true)]
  [ToolboxBitmap(typeof(SugarMonitor), "Images.SugarMonitor.bmp")]
  [ToolboxItem(true)]
  public sealed class SugarMonitor : DbMonitorHelper
  {
    #region Fields

    /// <summary>
    /// Reads as null when unset or when the target has been collected.
    /// </summary>
    private static WeakReference singleInstance;

    #endregion Fields

    #region Properties

    internal static SugarMonitor SingletonInstance
    {
      get { return Utils.GetWeakTarget(singleInstance) as SugarMonitor; }
      set { Utils.SetWeakTarget(ref singleInstance, value); }
    }

    /// <summary>
    /// Activates/deactivates a monitor.
    /// </summary>
    public override bool IsActive
    {
      get { return SingletonInstance == this; }
      set
      {
        // Acts only on a change of state. Activating a second monitor makes it the singleton,
        // after which this one's IsActive reads false.
        if ((SingletonInstance == this) != value)
        {
          // Base monitoring is switched before the singleton is updated.
          SetMonitorActive(value);
          SingletonInstance = value ? this : null;
        }
      }
    }

    protected override string ProductName
    {
      get { return "dotConnect for Sugar"; }
    }

    protected override bool DbMonitorAppAvailable
    {
      get { return true; }
    }

    protected override void GetParameterInfo(IDbDataParameter parameter, out string name, out string dbType, out string direction, out string value)
    {
      base.GetParameterInfo(parameter, out name, out dbType, out direction, out value);
      // Replaces the base type text with the parameter's DbType name; the cast accepts only
      // SugarParameter and throws InvalidCastException for other parameter types.
      dbType = ((SugarParameter)parameter).DbType.ToString();
    }
    #endregion

    #region Internal methods

    internal static void TraceDisconnect(MonitorTracePoint tracePoint, object connection)
    {
      // Every Trace method passes the current singleton, which is null when no monitor is active.
      OnDisconnect(SingletonInstance, tracePoint, connection);
    }

    internal static void TraceExecute(MonitorTracePoint tracePoint, IDbCommand command, string commandText, int executionTime)
    {
      OnExecute(SingletonInstance, tracePoint, command, commandText, executionTime);
    }

    internal static void TracePrepare(MonitorTracePoint tracePoint, IDbCommand command, string commandText)
    {
      OnPrepare(SingletonInstance, tracePoint, command, commandText);
    }

    internal static void TraceError(Exception e, Devart.Data.ErrorSource source)
    {
      OnError(SingletonInstance, e, source);
    }

    internal static void TraceCommit(MonitorTracePoint tracePoint, SugarConnection connection)
    {
      OnCommit(SingletonInstance, tracePoint, connection);
    }

    internal static void TraceRollback(MonitorTracePoint tracePoint, SugarConnection connection)
    {
      OnRollback(SingletonInstance, tracePoint, connection);
    }

    #endregion

  }
  #endregion
}
