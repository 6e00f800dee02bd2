/*
 * A buffered ASP.NET health-monitoring provider that writes web events as rows of
 * aspnet_webevent_events. Derived classes supply the connection, the parameter prefixes, the
 * largest detail length and final parameter setup. Events arrive in one of two ways. They come
 * straight from ProcessEvent when buffering is off, or in batches from ProcessEventFlush when it
 * is on, and both lead to ProcessEventImpl. ProcessEventImpl builds one parameterised INSERT, then
 * WriteEvent fills it by position for each event. After a failed write, all writes are skipped for
 * a back-off period, and Shutdown waits for writers in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.Management;
using System.Web.Util;

namespace Devart.Common.Web.Providers
{
  public abstract class DbWebEventProvider : BufferedWebEventProvider
  {
    private const string errorAttibuteIsInvalid = "The attribute '{0}' is invalid in the configuration of the '{1}' provider. The attribute must be set to a non-negative integer.";
    /// <summary>
    /// Marks "not set" for both the timeout and the detail length, so only values above -1 take
    /// effect.
    /// </summary>
    private const int infinite = -1;

    private int _commandTimeout = infinite;
    private int _maxDetailsLength = infinite;
    /// <summary>
    /// Writes are skipped until this UTC time. MinValue means none are skipped.
    /// </summary>
    private DateTime _fallbackTriggerTimeUtc = DateTime.MinValue;
    /// <summary>
    /// Changed with Interlocked around each batch and polled by Shutdown.
    /// </summary>
    private int _currentWriters;
    protected string connectionString;

    protected abstract DbConnection CreateConnection();
    protected abstract void InitializeParams(DbCommand command);

    protected virtual string ParameterSqlPrefix
    {
      get { return ":"; }
    }

    protected virtual string ParameterNamePrefix
    {
      get { return ""; }
    }

    protected abstract int MaxDetailsLength { get; }

    public override void Initialize(string name, NameValueCollection config)
    {
      if (config == null)
      {
        throw new ArgumentNullException("config");
      }

      this.connectionString = CommonHelper.GetAndRemoveConnectionString(config);
      // "Infinite" is accepted here and becomes -1, which passes the upper-bound check below,
      // since MaxDetailsLength is compared with > only.
      GetAndRemoveNullableNonZeroIntegerValue(config, "maxEventDetailsLength", name, true, ref _maxDetailsLength);
      if (_maxDetailsLength > MaxDetailsLength)
      {
        throw new ProviderException(string.Format(
          CultureInfo.InvariantCulture,
          "The value '{1}' specified for the maxEventDetailsLength attribute of the '{0}' provider is invalid. It should be between 0 and {2}.",
          "WebEventProvider",
          _maxDetailsLength,
          MaxDetailsLength));
      }

      // Unlike the detail length, commandTimeout cannot be "Infinite". The literal text is
      // rejected as not a number.
      GetAndRemoveNullableNonZeroIntegerValue(config, "commandTimeout", name, false, ref _commandTimeout);
      
      // The custom attributes are removed from config above, so the unrecognized-attribute check
      // after base.Initialize does not reject them.
      base.Initialize(name, config);
      CommonHelper.CheckUnrecognizedAttributes(config);
    }

    public override void ProcessEvent(WebBaseEvent eventRaised)
    {
      if (UseBuffering)
      {
        base.ProcessEvent(eventRaised);
      }
      else
      {
        // Without buffering, each event is written at once as a batch of one, with no discard
        // notice.
        ProcessEventImpl(new WebBaseEventCollection(new[] { eventRaised }), 0, DateTime.MinValue);
      }
    }

    public override void ProcessEventFlush(WebEventBufferFlushInfo flushInfo)
    {
      ProcessEventImpl(flushInfo.Events, flushInfo.EventsDiscardedSinceLastNotification, flushInfo.LastNotificationUtc);
    }

    public override void Shutdown()
    {
      try
      {
        Flush();
      }
      finally
      {
        base.Shutdown();
      }

      // This wait runs after Flush and base.Shutdown. It polls once a second for twice
      // commandTimeout seconds, or for 60 seconds when that is 0 or less. For example, a timeout
      // of 15 gives up to 30 polls, and -1 gives 60.
      if (_currentWriters > 0)
      {
        var timeOut = _commandTimeout * 2;
        if (timeOut <= 0)
        {
          timeOut = 60;
        }

        while (_currentWriters > 0 && timeOut > 0)
        {
          Thread.Sleep(1000);
          timeOut--;
        }
      }
    }

    private void ProcessEventImpl(WebBaseEventCollection eventRaised, int discardedCount, DateTime lastNotification)
    {
      // While the back-off from an earlier failure lasts, the whole batch is dropped without an
      // error.
      if (_fallbackTriggerTimeUtc <= DateTime.UtcNow)
      {
        try
        {
          DbConnection conn = CreateConnection();
          conn.ConnectionString = connectionString;
          
          DbCommand cmd = conn.CreateCommand();
          cmd.Connection = conn;
          // The SQL uses ParameterSqlPrefix, while parameter names use ParameterNamePrefix. With
          // the defaults, the text reads ":EventId" and the parameter is named "EventId".
          cmd.CommandText = string.Format(CultureInfo.InvariantCulture, @"INSERT INTO aspnet_webevent_events
(
  EventId,
  EventTimeUtc,
  EventTime,
  EventType,
  EventSequence,
  EventOccurrence,
  EventCode,
  EventDetailCode,
  Message,
  ApplicationPath,
  ApplicationVirtualPath,
  MachineName,
  RequestUrl,
  ExceptionType,
  Details
)
VALUES
(
  {0}EventId,
  {0}EventTimeUtc,
  {0}EventTime,
  {0}EventType,
  {0}EventSequence,
  {0}EventOccurrence,
  {0}EventCode,
  {0}EventDetailCode,
  {0}Message,
  {0}ApplicationPath,
  {0}ApplicationVirtualPath,
  {0}MachineName,
  {0}RequestUrl,
  {0}ExceptionType,
  {0}Details
)", ParameterSqlPrefix);
          if (_commandTimeout > infinite)
          {
            cmd.CommandTimeout = _commandTimeout;
          }

          // WriteEvent sets values by index, so the order of these 15 parameters must match its
          // order exactly.
          DbParameter param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventId";
          param.DbType = DbType.StringFixedLength;
          param.Size = 32;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventTimeUtc";
          param.DbType = DbType.DateTime;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventTime";
          param.DbType = DbType.DateTime;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventType";
          param.DbType = DbType.String;
          param.Size = 256;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventSequence";
          param.DbType = DbType.Decimal;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventOccurrence";
          param.DbType = DbType.Decimal;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventCode";
          param.DbType = DbType.Int32;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventDetailCode";
          param.DbType = DbType.Int32;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "Message";
          param.DbType = DbType.String;
          param.Size = 1024;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "ApplicationPath";
          param.DbType = DbType.String;
          param.Size = 256;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "ApplicationVirtualPath";
          param.DbType = DbType.String;
          param.Size = 256;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "MachineName";
          param.DbType = DbType.String;
          param.Size = 256;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "RequestUrl";
          param.DbType = DbType.String;
          param.Size = 1024;
          cmd.Parameters.Add(param);

          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "ExceptionType";
          param.DbType = DbType.String;
          param.Size = 256;
          cmd.Parameters.Add(param);

          // Details gets no DbType or Size here. InitializeParams runs after all parameters exist,
          // so a subclass can set them.
          param = cmd.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "Details";
          cmd.Parameters.Add(param);

          InitializeParams(cmd);

          try
          {
            conn.Open();

            Interlocked.Increment(ref _currentWriters);

            // A nonzero discard count writes one extra row first. It has no event object, and its
            // message gives the count and the last notification time in RFC 1123 form.
            if (discardedCount != 0)
            {
              WriteEvent(cmd,
                string.Format(CultureInfo.InvariantCulture,
                  "{0} events were discarded since last notification was made at {1} because the event buffer capacity was exceeded.",
                  discardedCount, lastNotification.ToString("r", CultureInfo.InvariantCulture)),
                WebEventCodes.WebEventProviderInformation, WebEventCodes.SqlProviderEventsDropped,
                null);
              cmd.ExecuteNonQuery();
            }

            // The one command is reused, with its values overwritten and run once per event, all
            // on one open connection.
            foreach (WebBaseEvent webEvent in eventRaised)
            {
              WriteEvent(cmd, null, 0, 0, webEvent);
              cmd.ExecuteNonQuery();
            }
          }
          finally
          {
            conn.Close();
            Interlocked.Decrement(ref _currentWriters);
          }
        }
        catch
        {
          // On any failure, writes stop for 30 seconds, or for commandTimeout seconds when that is
          // set. A timeout of 0 makes the next batch try again at once. The exception is then
          // rethrown.
          int fallbackTriggerSec = 30;
          if (_commandTimeout > infinite)
          {
            fallbackTriggerSec = _commandTimeout;
          }
          _fallbackTriggerTimeUtc = DateTime.UtcNow.AddSeconds(fallbackTriggerSec);
          throw;
        }
      }
    }

    /// <summary>
    /// Reads one integer attribute into res and always removes the key from config. If the key is
    /// absent, res keeps its default. "0" is accepted. Values like "-5", "abc" or an overflowing
    /// number raise a ProviderException that names the attribute and the provider.
    /// </summary>
    private static void GetAndRemoveNullableNonZeroIntegerValue(NameValueCollection config, string name, string provider, bool additionallyAllowInfinite, ref int res)
    {
      string s = config.Get(name);
      if (s != null)
      {
        int value;

        // The match is exact and case-sensitive, so "infinite" goes on to numeric parsing and
        // fails.
        if (additionallyAllowInfinite && s == "Infinite")
          value = infinite;
        else
        {
          try
          {
            value = Convert.ToInt32(s, CultureInfo.InvariantCulture);
          }
          catch (Exception ex)
          {
            // Only parse errors are turned into ProviderException; any other exception passes
            // through unchanged.
            if (ex is ArgumentException || ex is FormatException || ex is OverflowException)
            {
              throw new ProviderException(string.Format(CultureInfo.InvariantCulture, errorAttibuteIsInvalid, name, provider));
            }
            throw;
          }
          if (value < 0)
          {
            throw new ProviderException(
              string.Format(CultureInfo.InvariantCulture, errorAttibuteIsInvalid,
                name, provider));
          }
        }

        res = value;
      }
      config.Remove(name);
    }

    /// <summary>
    /// With eventRaised null, as for the discard notice, the row gets a new GUID, the current UTC
    /// time, MinValue local time and the WebBaseEvent type name. It also gets zero counters and the
    /// message and codes passed in.
    /// </summary>
    private void WriteEvent(DbCommand cmd, string message, int eventCode, int detailCode, WebBaseEvent eventRaised)
    {
      Exception exception = null;
      WebRequestInformation reqInfo = null;
      WebApplicationInformation appInfo = WebBaseEvent.ApplicationInformation;
      int i = 0;
      // The "N" format gives 32 hex digits with no dashes, which fits the fixed 32-character
      // parameter.
      cmd.Parameters[i++].Value = (eventRaised != null)
                                    ? eventRaised.EventID.ToString("N", CultureInfo.InvariantCulture)
                                    : Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
      cmd.Parameters[i++].Value = (eventRaised != null) ? eventRaised.EventTimeUtc : DateTime.UtcNow;
      cmd.Parameters[i++].Value = (eventRaised != null) ? eventRaised.EventTime : DateTime.MinValue;
      cmd.Parameters[i++].Value = (eventRaised != null)
                                    ? eventRaised.GetType().ToString()
                                    : typeof (WebBaseEvent).ToString();
      cmd.Parameters[i++].Value = (eventRaised != null) ? Convert.ToDecimal(eventRaised.EventSequence) : 0M;
      cmd.Parameters[i++].Value = (eventRaised != null) ? Convert.ToDecimal(eventRaised.EventOccurrence) : 0M;
      cmd.Parameters[i++].Value = (eventRaised != null) ? eventRaised.EventCode : eventCode;
      cmd.Parameters[i++].Value = (eventRaised != null) ? eventRaised.EventDetailCode : detailCode;
      cmd.Parameters[i++].Value = (eventRaised != null) ? eventRaised.Message : message;
      cmd.Parameters[i++].Value = appInfo.ApplicationPath;
      cmd.Parameters[i++].Value = appInfo.ApplicationVirtualPath;
      cmd.Parameters[i++].Value = appInfo.MachineName;
      // Only these four event types give a request URL; any other type stores DBNull.
      if (eventRaised is WebRequestEvent)
      {
        reqInfo = ((WebRequestEvent) eventRaised).RequestInformation;
      }
      else if (eventRaised is WebRequestErrorEvent)
      {
        reqInfo = ((WebRequestErrorEvent) eventRaised).RequestInformation;
      }
      else if (eventRaised is WebErrorEvent)
      {
        reqInfo = ((WebErrorEvent) eventRaised).RequestInformation;
      }
      else if (eventRaised is WebAuditEvent)
      {
        reqInfo = ((WebAuditEvent) eventRaised).RequestInformation;
      }
      cmd.Parameters[i++].Value = (reqInfo != null) ? reqInfo.RequestUrl : (object) DBNull.Value;
      if (eventRaised is WebBaseErrorEvent)
      {
        exception = ((WebBaseErrorEvent) eventRaised).ErrorException;
      }
      cmd.Parameters[i++].Value = (exception != null) ? exception.GetType().ToString() : (object) DBNull.Value;
      string details = (eventRaised != null) ? eventRaised.ToString() : null;
      // Details are cut to the configured length unless it is -1. With a limit of 10, a
      // 25-character text keeps its first 10 characters, and a limit of 0 stores an empty string.
      if (details != null && _maxDetailsLength > -1 && details.Length > _maxDetailsLength)
      {
        details = details.Substring(0, _maxDetailsLength);
      }
      cmd.Parameters[i++].Value = (details != null) ? details : (object) DBNull.Value;
    }
  }
}
