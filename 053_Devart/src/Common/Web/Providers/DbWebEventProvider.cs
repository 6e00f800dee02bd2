/*
 * Writes ASP.NET health-monitoring events as rows of aspnet_webevent_events through a connection
 * supplied by a derived class. Initialize reads and removes its own config attributes, then hands
 * the rest to the buffered base provider. Events go to LogEvents either directly, when buffering
 * is off, or through the base buffer and ProcessEventFlush. LogEvents builds a 15-parameter INSERT
 * whose parameter order PrepareCommand depends on, and after any failure it skips writes until a
 * retry time passes. Shutdown flushes the buffer and then waits on a counter of writes in
 * progress.
 */
namespace Devart.Common.Web.Providers
{
  using System;
  using System.Collections.Specialized;
  using System.Data;
  using System.Data.Common;
  using System.Globalization;
  using System.Configuration.Provider;
  using System.Web.Configuration;
  using System.Web.Management;
  using System.Security.Principal;
  using System.Threading;
  using System.Web;

  public abstract class DbWebEventProvider: BufferedWebEventProvider
  {

    private const string ERRORMSG_ATTRIBUTEVALUEERROR = "The attribute '{0}' is invalid in the configuration of the '{1}' provider. The attribute must be set to a non-negative integer.";
    private const int ConstUnlimitedEventDetailsLength = -1;
    /// <summary>
    /// Count of LogEvents calls currently holding an open connection. It is changed only through
    /// Interlocked so that concurrent writers and Shutdown read a consistent value.
    /// </summary>
    private int fPendingWrites;
    protected string connectionString;
    /// <summary>
    /// The value -1 means unset. The command then keeps its default timeout, the retry delay falls
    /// back to 30 seconds, and Shutdown waits at most 60 seconds.
    /// </summary>
    private int fCommandTimeout = -1;
    /// <summary>
    /// The value -1 means Details is never truncated. The config value "Infinite" maps to -1.
    /// </summary>
    private int fMaxEventDetailsLength = -1;
    /// <summary>
    /// UTC time before which LogEvents drops events. DateTime.MinValue lets the first call proceed.
    /// </summary>
    private DateTime fNextRetry = DateTime.MinValue;

    /// <summary>
    /// Must return a new, unopened connection. LogEvents sets its connection string, opens it and
    /// closes it.
    /// </summary>
    protected abstract DbConnection CreateConnection();

    protected DbWebEventProvider() : base()
    {
    }

    /// <summary>
    /// The values are read and removed from config before base.Initialize, so the base provider and
    /// the final unknown-attribute check only see attributes that are left over. A value of -1 from
    /// "Infinite" always passes the MaxDetailsLength check.
    /// </summary>
    public override void Initialize(string name, NameValueCollection config)
    {
      if (config == null)
        throw new ArgumentNullException("config");
      this.connectionString = Utils.GetConnectionString(config);
      DbWebEventProvider.GetValue(config, "maxEventDetailsLength", name, true, ref fMaxEventDetailsLength);
      if (fMaxEventDetailsLength > MaxDetailsLength)
        throw new ProviderException(string.Format(CultureInfo.InvariantCulture, "The value '{1}' specified for the maxEventDetailsLength attribute of the '{0}' provider is invalid. It should be between 0 and {2}.", (object)fMaxEventDetailsLength, (object)"WebEventProvider", (object) MaxDetailsLength));
      DbWebEventProvider.GetValue(config, "commandTimeout", name, false, ref fCommandTimeout);
      base.Initialize(name, config);
      Utils.CheckUnknownAttributesForProcess(config);
    }

    /// <summary>
    /// A missing attribute leaves val unchanged, but the name is always removed. For example,
    /// "Infinite" gives -1 only when allowInfinite is true, "250" gives 250, and "-5" or "abc"
    /// throws ProviderException. Conversion errors of other types are rethrown as they are.
    /// </summary>
    private static void GetValue(NameValueCollection config, string valueName, string providerName, bool allowInfinite, ref int val)
    {
      string attribValue = config.Get(valueName);
      if (attribValue != null)
      {
        int num;
        if (allowInfinite && attribValue == "Infinite")
        {
          num = -1;
        }
        else
        {
          try
          {
            num = Convert.ToInt32(attribValue, (IFormatProvider) CultureInfo.InvariantCulture);
          }
          catch (Exception ex)
          {
            if (ex is ArgumentException || ex is FormatException || ex is OverflowException)
              throw new ProviderException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, "The attribute '{0}' is invalid in the configuration of the '{1}' provider. The attribute must be set to a non-negative integer.", (object) valueName, (object) providerName));
            throw;
          }
          if (num < 0)
            throw new ProviderException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, "The attribute '{0}' is invalid in the configuration of the '{1}' provider. The attribute must be set to a non-negative integer.", (object) valueName, (object) providerName));
        }
        val = num;
      }
      config.Remove(valueName);
    }

    public override void ProcessEvent(WebBaseEvent eventRaised)
    {
      // Without buffering, each event is written at once as a one-element batch with zero
      // discards, so no discard summary row is written.
      if (UseBuffering)
      {
        base.ProcessEvent(eventRaised);
      }
      else
      {
        WebBaseEventCollection events = new WebBaseEventCollection(new object[] { eventRaised });
        LogEvents(events, 0, DateTime.MinValue);
      }
    }

    public override void ProcessEventFlush(WebEventBufferFlushInfo flushInfo)
    {
      // Passes the buffer's discard count so LogEvents can write a summary row ahead of the
      // events.
      LogEvents(flushInfo.Events, flushInfo.EventsDiscardedSinceLastNotification, flushInfo.LastNotificationUtc);
    }

    public override void Shutdown()
    {
      try
      {
        // base.Shutdown runs even if Flush throws. In that case the exception propagates and the
        // wait below is skipped.
        Flush();
      }
      finally
      {
        base.Shutdown();
      }
      if (fPendingWrites > 0)
      {
        // Polls once per second for up to twice the command timeout. For example, a timeout of 15
        // waits at most 30 seconds, while the unset value -1 gives -2 and so falls back to 60
        // seconds.
        int num = this.fCommandTimeout*2;
        if (num <= 0)
          num = 60;
        while (fPendingWrites > 0 && num > 0)
        {
          num--;
          Thread.Sleep(1000);
        }
      }
    }

    private void LogEvents(WebBaseEventCollection events, int eventsDiscardedSinceLastNotification, DateTime lastNotificationUtc)
    {
      // While the retry time is in the future, the whole batch is dropped without an error.
      if (fNextRetry <= DateTime.UtcNow)
      {
        DbConnection connection;
        DbCommand dbCommand;
        DbParameter param;
        try
        {
          connection = this.CreateConnection();
          connection.ConnectionString = this.connectionString;
          dbCommand = connection.CreateCommand();
          dbCommand.Connection = connection;
          // ParameterSqlPrefix is written into the SQL text, giving ":EventId" by default, while
          // ParameterNamePrefix goes on the parameter objects, so a provider whose placeholder and
          // parameter names differ overrides each one separately.
          dbCommand.CommandText =
            string.Format((IFormatProvider) CultureInfo.InvariantCulture, 
                                  @"INSERT INTO aspnet_webevent_events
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
          if (this.fCommandTimeout > -1)
            dbCommand.CommandTimeout = this.fCommandTimeout;
          // Parameters are added in column order, and PrepareCommand fills them by position 0 to
          // 14. Adding, removing or reordering one here must be matched there.
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventId";
          param.DbType = DbType.StringFixedLength;
          param.Size = 32;
          dbCommand.Parameters.Add((object) param);

          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventTimeUtc";
          param.DbType = DbType.DateTime;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventTime";
          param.DbType = DbType.DateTime;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventType";
          param.DbType = DbType.String;
          param.Size = 256;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventSequence";
          param.DbType = DbType.Decimal;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventOccurrence";
          param.DbType = DbType.Decimal;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventCode";
          param.DbType = DbType.Int32;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "EventDetailCode";
          param.DbType = DbType.Int32;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "Message";
          param.DbType = DbType.String;
          param.Size = 1024;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "ApplicationPath";
          param.DbType = DbType.String;
          param.Size = 256;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "ApplicationVirtualPath";
          param.DbType = DbType.String;
          param.Size = 256;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "MachineName";
          param.DbType = DbType.String;
          param.Size = 256;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "RequestUrl";
          param.DbType = DbType.String;
          param.Size = 1024;
          dbCommand.Parameters.Add((object) param);
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "ExceptionType";
          param.DbType = DbType.String;
          param.Size = 256;
          dbCommand.Parameters.Add((object) param);
          // Details gets no type or size here. InitializeParams lets the derived provider set
          // them.
          param = dbCommand.CreateParameter();
          param.ParameterName = ParameterNamePrefix + "Details";
          dbCommand.Parameters.Add((object) param);
          // Called after all parameters exist, so a derived class can look them up by name before
          // the connection opens.
          this.InitializeParams(dbCommand);
          try
          {
            connection.Open();
            // Marks a write in progress so that Shutdown waits for it.
            Interlocked.Increment(ref this.fPendingWrites);
            // Writes a summary row first. For example, 12 discarded events produce a message
            // starting "12 events were discarded since last notification was made at", followed by
            // the last notification time in RFC1123 form.
            if (eventsDiscardedSinceLastNotification != 0)
            {
              this.PrepareCommand(dbCommand, string.Format((IFormatProvider) CultureInfo.InvariantCulture, "{0} events were discarded since last notification was made at {1} because the event buffer capacity was exceeded.", (object) eventsDiscardedSinceLastNotification, (object) lastNotificationUtc.ToString("r", (IFormatProvider) CultureInfo.InvariantCulture)), 6001, 50301, (WebBaseEvent) null);
              dbCommand.ExecuteNonQuery();
            }
            // The same command is reused for every row. PrepareCommand overwrites all 15 values
            // each time, so no value carries over from the previous event.
            foreach (WebBaseEvent eventRaised in events)
            {
              this.PrepareCommand(dbCommand, (string) null, 0, 0, eventRaised);
              dbCommand.ExecuteNonQuery();
            }
          }
          finally
          {
            connection.Close();
            Interlocked.Decrement(ref this.fPendingWrites);
          }
        }
        catch
        {
          // Any failure, whether building, opening or executing, pushes the retry time forward by
          // the command timeout, or 30 seconds if unset, and rethrows. Events after the failing
          // one in this batch are not written.
          this.fNextRetry = DateTime.UtcNow.AddSeconds((double) (this.fCommandTimeout > -1 ? this.fCommandTimeout : 30));
          throw;
        }
      }
    }

    /// <summary>
    /// Called once per LogEvents call, after the parameters are created and before the connection
    /// opens.
    /// </summary>
    protected abstract void InitializeParams(DbCommand command);

    /// <summary>
    /// With an event, values come from that event. With null, which is the discard summary, it uses
    /// a new Guid, the current UTC time, DateTime.MinValue as local time, the WebBaseEvent type
    /// name, zero sequence and occurrence, and the given codes and message. The "N" format yields
    /// 32 hex digits, matching the EventId size of 32.
    /// </summary>
    private void PrepareCommand(DbCommand command, string message, int eventCode, int eventDetailCode, WebBaseEvent eventRaised)
    {
      Exception errorException = (Exception) null;
      WebRequestInformation webRequestInformation = (WebRequestInformation) null;
      WebApplicationInformation connectionInformation = WebBaseEvent.ApplicationInformation;
      int index = 0;
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? eventRaised.EventID.ToString("N", (IFormatProvider) CultureInfo.InvariantCulture) : Guid.NewGuid().ToString("N", (IFormatProvider) CultureInfo.InvariantCulture));
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? eventRaised.EventTimeUtc : DateTime.UtcNow);
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? eventRaised.EventTime : DateTime.MinValue);
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? eventRaised.GetType().ToString() : typeof (WebBaseEvent).ToString());
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? Convert.ToDecimal(eventRaised.EventSequence) : new Decimal(0));
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? Convert.ToDecimal(eventRaised.EventOccurrence) : new Decimal(0));
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? eventRaised.EventCode : eventCode);
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? eventRaised.EventDetailCode : eventDetailCode);
      command.Parameters[(index++)].Value = (object) (eventRaised != null ? eventRaised.Message : message);
      command.Parameters[(index++)].Value = (object) connectionInformation.ApplicationPath;
      command.Parameters[(index++)].Value = (object) connectionInformation.ApplicationVirtualPath;
      command.Parameters[(index++)].Value = (object) connectionInformation.MachineName;
      // Only these four event types supply a request URL. Any other event, and null, stores
      // DBNull.
      if (eventRaised is WebRequestEvent)
        webRequestInformation = ((WebRequestEvent) eventRaised).RequestInformation;
      else if (eventRaised is WebRequestErrorEvent)
        webRequestInformation = ((WebRequestErrorEvent) eventRaised).RequestInformation;
      else if (eventRaised is WebErrorEvent)
        webRequestInformation = ((WebErrorEvent) eventRaised).RequestInformation;
      else if (eventRaised is WebAuditEvent)
        webRequestInformation = ((WebAuditEvent) eventRaised).RequestInformation;
      command.Parameters[(index++)].Value = webRequestInformation != null ? (object) webRequestInformation.RequestUrl : (object) Convert.DBNull;
      // Only WebBaseErrorEvent subtypes supply an exception type. All others store DBNull.
      if (eventRaised is WebBaseErrorEvent)
        errorException = ((WebBaseErrorEvent) eventRaised).ErrorException;
      command.Parameters[(index++)].Value = errorException != null ? (object) errorException.GetType().ToString() : (object) Convert.DBNull;
      // Details is the event's ToString, or else the message, or else an empty string. With a
      // limit of 100, for example, a 250-character text keeps its first 100 characters.
      string str = eventRaised != null ? eventRaised.ToString() : (message ?? string.Empty);
      if (this.fMaxEventDetailsLength != -1 && str.Length > this.fMaxEventDetailsLength)
        str = str.Substring(0, this.fMaxEventDetailsLength);
      command.Parameters[(index++)].Value = (object) str;
    }

    /// <summary>
    /// Prefix of the placeholders in the SQL text. With the empty default ParameterNamePrefix the
    /// parameter objects are named plainly, such as "Details".
    /// </summary>
    protected virtual string ParameterSqlPrefix
    {
      get { return ":"; }
    }

    protected virtual string ParameterNamePrefix
    {
      get { return ""; }
    }

    /// <summary>
    /// Upper bound that Initialize enforces on a configured maxEventDetailsLength.
    /// </summary>
    protected abstract int MaxDetailsLength { get; }

  }
}
