/*
 * Keeps at most one active monitor, held through a weak reference, and passes disconnect, execute,
 * prepare, error, commit and rollback events to the static DbMonitor handlers together with that
 * instance. Only the instance stored as SingletonInstance counts as active.
 */
using Devart.Common;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;

namespace Devart.Data.QuickBooks
{
  [ToolboxBitmap(typeof (QuickBooksMonitor), "Images.QuickBooksMonitor.bmp")]
  [Designer("Devart.Common.Design.DbMonitorDesigner, Devart.Data.Design")]
  [ToolboxItem(true)]
  [ResourceKey("DbMonitor_Description")]
  [DesignTimeVisible(true)]
  public sealed partial class QuickBooksMonitor : DbMonitorHelper
  {
    /// <summary>
    /// A weak reference, so being the active monitor does not by itself keep an instance alive.
    /// </summary>
    private static WeakReference instanceReference;

    internal static QuickBooksMonitor SingletonInstance
    {
      get
      {
        return (QuickBooksMonitor) Utils.GetWeakTarget(QuickBooksMonitor.instanceReference);
      }
      set
      {
        Utils.SetWeakTarget(ref QuickBooksMonitor.instanceReference, (object) value);
      }
    }

    /// <summary>
    /// Setting true stores this instance and displaces any other one, which then reads false.
    /// Setting false clears the slot. SetMonitorActive runs only when the state actually changes.
    /// </summary>
    public override bool IsActive
    {
      get
      {
        return QuickBooksMonitor.SingletonInstance == this;
      }
      set
      {
        if ((QuickBooksMonitor.SingletonInstance == this) == value)
          return;
        this.SetMonitorActive(value);
        if (value)
          QuickBooksMonitor.SingletonInstance = this;
        else
          QuickBooksMonitor.SingletonInstance = (QuickBooksMonitor) null;
      }
    }

    protected override string ProductName
    {
      get
      {
        return "dotConnect for QuickBooks";
      }
    }

    protected override bool DbMonitorAppAvailable
    {
      get
      {
        return true;
      }
    }

    public QuickBooksMonitor()
    {
    }

    /// <summary>
    /// Keeps the base name, direction and value but replaces dbType with the name of the
    /// QuickBooksParameter DbType; the cast throws for any other parameter type.
    /// </summary>
    protected override void GetParameterInfo(IDbDataParameter parameter, out string name, out string dbType, out string direction, out string value)
    {
      base.GetParameterInfo(parameter, out name, out dbType, out direction, out value);
      dbType = ((QuickBooksParameter) parameter).DbType.ToString();
    }

    /// <summary>
    /// Each Log method passes the current instance, which is null when no monitor is active.
    /// </summary>
    internal static void LogDisconnect(MonitorTracePoint tracePoint, object connection)
    {
      DbMonitor.OnDisconnect((DbMonitor) QuickBooksMonitor.SingletonInstance, tracePoint, connection);
    }

    internal static void LogExecute(MonitorTracePoint tracePoint, IDbCommand command, string commandText, int affectedRows)
    {
      DbMonitor.OnExecute((DbMonitor) QuickBooksMonitor.SingletonInstance, tracePoint, command, commandText, affectedRows);
    }

    internal static void LogPrepare(MonitorTracePoint tracePoint, IDbCommand command, string commandText)
    {
      DbMonitor.OnPrepare((DbMonitor) QuickBooksMonitor.SingletonInstance, tracePoint, command, commandText);
    }

    internal static void LogError(Exception error, ErrorContext errorContext)
    {
      DbMonitor.OnError((DbMonitor) QuickBooksMonitor.SingletonInstance, error, (object) errorContext);
    }

    internal static void LogCommit(MonitorTracePoint tracePoint, QuickBooksConnection connection)
    {
      DbMonitor.OnCommit((DbMonitor) QuickBooksMonitor.SingletonInstance, tracePoint, (IDbConnection) connection);
    }

    internal static void LogRollback(MonitorTracePoint tracePoint, QuickBooksConnection connection)
    {
      DbMonitor.OnRollback((DbMonitor) QuickBooksMonitor.SingletonInstance, tracePoint, (IDbConnection) connection);
    }
  }
}
