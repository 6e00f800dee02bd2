/*
 * Implements the SQLite command. It scans SQL text for parameter markers and rebuilds the
 * command's parameter collection from them, prepares and runs a native command whose SQL may carry
 * paging clauses, and returns typed data readers. The user-facing collection `parameters` and the
 * list `sqlParamList` are created together on first use. `sqlParamList` mirrors the
 * Input-direction parameters: marker rewriting looks user parameters up in it, and execution binds
 * it to the native command. Any change to the collection calls back into `ResetPreparedState`.
 * Errors during prepare, execute and cancel are traced, passed to the native connection's error
 * handler, raised as an event when they are `SQLiteException`, and then rethrown.
 */
namespace Devart.Data.SQLite
{
  using System;
  using System.Text;
  using System.Collections;
  using System.ComponentModel;
  using System.ComponentModel.Design.Serialization;
  using System.Data;
  using System.Data.Common;

  using Devart.Common;
  using Devart.Data.SQLite;
  using Devart.Common;

  [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
  [DesignerSerializer("Devart.Data.SQLite.Design.SQLiteCommandSerializer, Devart.Data.SQLite.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  [Designer("Devart.Data.SQLite.Design.SQLiteCommandDesigner, Devart.Data.SQLite.Design")]
  [ResourceKey("DbCommand_Description")]
  [ToolboxItem(true)]
  [DesignTimeVisible(true)]
  internal class SQLiteDbCommand : DbCommandBase, ICloneable
  {
    /// <summary>
    /// Set directly by the `DbConnection` setter, or through `SetConnection`, which also applies
    /// the connection's default timeout.
    /// </summary>
    private SQLiteConnection connection;
    /// <summary>
    /// Null until `GetParameters` first runs; that call creates it together with `sqlParamList`, so
    /// the two are either both null or both present.
    /// </summary>
    private SQLiteParameterCollection parameters;
    /// <summary>
    /// Holds the Input-direction members of `parameters` in collection order, refilled by
    /// `RebuildParameterList`; marker rewriting searches it by name and `InternalExecute` hands it
    /// to the native command.
    /// </summary>
    private ArrayList sqlParamList;
    /// <summary>
    /// Filled after each execution from the database's last insert row id and returned by
    /// `GetLastInsertId`; it stays 0 until the first execution.
    /// </summary>
    private long rowsAffected;
    /// <summary>
    /// Stays true until the `DbConnection` setter first gets a non-null connection; that setter
    /// registers the command once and then clears the flag.
    /// </summary>
    private bool designTimeVisible;
    /// <summary>
    /// Set by the `CommandTimeout` setter; while it is false, `SetConnection` copies the
    /// connection's default timeout into the command.
    /// </summary>
    private bool commandTimeoutIsSetted;

    public SQLiteDbCommand()
      : base()
    {
      this.designTimeVisible = true;
      this.UpdatedRowSource = UpdateRowSource.None;
    }

    public SQLiteDbCommand(string commandText)
      : base()
    {
      this.designTimeVisible = true;
      this.CommandText = commandText;
      this.UpdatedRowSource = UpdateRowSource.None;
    }

    public SQLiteDbCommand(string commandText, SQLiteConnection connection)
      : base()
    {
      this.designTimeVisible = true;
      this.CommandText = commandText;
      SetConnection(connection);
      this.UpdatedRowSource = UpdateRowSource.None;
    }

    public SQLiteDbCommand(string commandText, SQLiteConnection connection, SQLiteTransaction transaction)
      : base()
    {
      this.designTimeVisible = true;
      this.CommandText = commandText;
      SetConnection(connection);
      this.Transaction = transaction;
      this.UpdatedRowSource = UpdateRowSource.None;
    }

    /// <summary>
    /// The connection is taken from the transaction, so a null transaction throws
    /// `NullReferenceException` here.
    /// </summary>
    public SQLiteDbCommand(string commandText, SQLiteTransaction transaction)
      : base()
    {
      this.designTimeVisible = true;
      this.CommandText = commandText;
      SetConnection(transaction.GetConnection());
      this.Transaction = transaction;
      this.UpdatedRowSource = UpdateRowSource.None;
    }

    /// <summary>
    /// Unprepares and rebuilds `sqlParamList`, then empties the list, so it stays empty until the
    /// next `RebuildParameterList`.
    /// </summary>
    protected override void Reset()
    {
      ResetPreparedState();
      if (this.sqlParamList != null)
        this.sqlParamList.Clear();
    }

    /// <summary>
    /// Called by the parameter collection's `OnChange`; the rebuild is skipped when no collection
    /// exists yet, because `sqlParamList` would also be null.
    /// </summary>
    internal void ResetPreparedState()
    {
      base.Unprepare();
      if (this.parameters != null)
        RebuildParameterList();
    }

    internal void InitializeBaseParameters()
    {
      base.CreateParameters();
    }

    protected override void AddCommand()
    {
      GetConnection().AddCommand(this);
    }

    protected override void RemoveCommand()
    {
      ((ProxyConnection)GetConnection()).RemoveCommand(this);
    }

    protected override void AddDataReader(DbDataReader reader)
    {
      ((ProxyConnection)GetConnection()).AddDataReader(reader);
    }

    /// <summary>
    /// Linear search with case-sensitive string equality that returns the first match; it returns
    /// -1 when the list is null or no name matches.
    /// </summary>
    private int GetParamIndex(ArrayList list, string name)
    {
      if (list == null)
        return -1;
      for (int i = 0; i < list.Count; i++)
        if (((SQLiteParameter)(list[i])).ParameterName == name)
          return i;
      return -1;
    }

    /// <summary>
    /// Forces parameter checking on for the duration of `base.Prepare`, then restores the caller's
    /// setting.
    /// </summary>
    public override void Prepare()
    {
      bool oldParamCheck = ParameterCheck;
      SetParameterCheck(true);
      base.Prepare();
      SetParameterCheck(oldParamCheck);
    }

    /// <summary>
    /// The builder is only read, never edited, so the text comes back unchanged (null comes back as
    /// empty); the real output is a new parameter collection built from the markers found outside
    /// comments, string literals and quoted identifiers.
    /// </summary>
    internal string RewriteParameterMarkers(string origSql)
    {
      StringBuilder newSql = new StringBuilder(origSql);
      // These four flags track the lexical context of the current character; a marker counts only
      // when all four are false.
      bool insideEOLComment = false;
      bool insideBlockComment = false;
      bool insideStringLiteral = false;
      bool insideQuotedIdentifier = false;
      int i = 0;
      int tokenStart = 0;
      // With null or empty SQL the loop never runs, and the command's parameters are simply
      // cleared below.
      int length = origSql?.Length ?? 0;
      // Temporary collection with a null owner, so adding to it does not reset the command; its
      // contents move into the command's collection after the scan.
      SQLiteParameterCollection paramCollection = null;
      // Counts the accepted markers; bare or non-numeric `?` markers take their name from it.
      int count = 0;
      string paramName = "";
      // With parameter checking off, this is the position in `sqlParamList` that the next `?`
      // marker takes its parameter from.
      int nextParameterIndex = 0;

      while (i < length)
      {
        switch (newSql[i])
        {
          // A line break ends a `--` comment; block comments and quoted text carry on across
          // lines.
          case '\r':
          case '\n':
            {
              insideEOLComment = false;
              break;
            }
          // Double quotes and backticks toggle the same flag, whether or not they match.
          case '"':
          case '`':
            if (!(insideEOLComment || insideBlockComment || insideStringLiteral))
              insideQuotedIdentifier = !insideQuotedIdentifier;
            break;
          case '-':
            if (!(insideEOLComment || insideBlockComment || insideStringLiteral || insideQuotedIdentifier) &&
              newSql.Length > i+1 && newSql[i+1] == '-')
                insideEOLComment = true;
            break;
          case '/':
            if (!(insideEOLComment|| insideBlockComment || insideStringLiteral || insideQuotedIdentifier) &&
              newSql.Length > i+1 && newSql[i+1] == '*')
                insideBlockComment = true;
            break;
          // A doubled quote such as `'it''s'` toggles the flag twice, so it leaves the literal
          // still open, as intended.
          case '\'':
            if (!(insideEOLComment|| insideBlockComment || insideQuotedIdentifier))
              insideStringLiteral = !insideStringLiteral;
            break;
          case '*':
           if (!(insideEOLComment || insideStringLiteral || insideQuotedIdentifier) &&
             insideBlockComment && newSql.Length > i + 1 && newSql[i + 1] == '/')
               insideBlockComment = false;
            break;
          case '$':
          case ':':
          case '?':
          case '@':
            {
              char prefix = newSql[i];
              if (!insideEOLComment && !insideStringLiteral && !insideBlockComment && !insideQuotedIdentifier)
              {
                // The name runs over ASCII letters, digits and underscore only; `i` is left on the
                // first character after the name.
                tokenStart = i = i + 1;
                while (i < length)
                {
                  char cur = newSql[i];
                  if (!((cur >= '0' && cur <= '9') || 
                        (cur >= 'A' && cur <= 'Z') || 
                        (cur >= 'a' && cur <= 'z') || 
                        cur == '_'))
                    break;
                  i++;
                }

                // `:` and `@` need at least one name character to count as a marker; `$` and `?`
                // count even when bare.
                if (i > tokenStart || prefix == '$' || prefix == '?')
                {
                  count++;
                  // For example, `$id` becomes `$id`, `@id` becomes `@id`, and `:id` becomes `id`,
                  // so a user parameter for `:id` must be named `id`.
                  switch (prefix)
                  {
                    case '?': 
			            {
			              string n = newSql.ToString(tokenStart, i - tokenStart);

			              if (Utils.IsNumber(n))
			                paramName = "?" + n;
			              else
			              	paramName = "?" + count.ToString();

			              break;
			            }
                    case '$':
                    case '@':
                      {
                        paramName = newSql.ToString(tokenStart - 1, i - tokenStart + 1);
                        break;
                      }
                    case ':':
                      {
                        paramName = newSql.ToString(tokenStart, i - tokenStart);
                        break;
                      }
                    default:
                      {
                        // Cannot be reached, because the outer case only admits `$`, `:`, `?` and
                        // `@`.
                        throw new InvalidOperationException();
                      }
                  }

                  if (paramCollection == null)
                    paramCollection = new SQLiteParameterCollection(null);

                  // Looks for a user parameter with the name derived for this marker.
                  int n1 = GetParamIndex(this.sqlParamList, paramName);

                  // When parameter checking is off, a named marker that matches no user parameter
                  // is skipped, so no new parameter is created for it.
                  if (!ParameterCheck && n1 == -1 && prefix != '?')
                    continue;

                  // Looks for a parameter already collected under this name earlier in the same
                  // scan.
                  int n2 = paramCollection.IndexOf(paramName);
                  SQLiteParameter  p;

                  // A named marker that repeats, such as `@a ... @a`, reuses its first entry; each
                  // `?` marker always adds a new entry.
                  if (n2 == -1 || prefix == '?')
                  {

                    // A copy is taken so the collected entry is separate from the user's object.
                    if (n1 != -1)
                      p = ((SQLiteParameter)this.sqlParamList[n1]).Copy();
                    else
                    {
                      // With checking off, `?` markers take user parameters by position; a copied
                      // parameter with an empty name gets the marker's name.
                      if (!ParameterCheck && prefix == '?')
                      {
                        p = ((SQLiteParameter)this.sqlParamList[nextParameterIndex]).Copy();
                        if (p.ParameterName == "")
                          p.ParameterName = paramName;
                        nextParameterIndex++;
                      }
                      else
                      {
                        // With checking on, a marker that has no matching user parameter gets a
                        // fresh, empty parameter.
                        p = NewParameter();
                        p.ParameterName = paramName;
                      }
                    }

                    // On a name clash the entry is renamed to `?` plus `count`, and `count` goes
                    // up on each try until the name is unique; later bare `?` markers are numbered
                    // from the raised count.
                    while (paramCollection.Contains(p.ParameterName))
                    {
                      p.ParameterName = "?" + count.ToString();
                      count++;
                    }

                    paramCollection.AddParameter(p);
                  }
                  else
                    p = paramCollection.ParameterAt(n2);
                }
              }

              break;
            }
        }

        i++;
      }

      // The user's parameters are replaced by the collected ones, in the order the markers
      // appeared.
      ClearParameters();
      
      if (paramCollection != null)
        while (paramCollection.Count > 0)
        {
          // `RemoveAt` clears the parameter's owner, and `AddParameter` then sets it to the
          // command's collection.
          SQLiteParameter p = paramCollection.ParameterAt(0);
          paramCollection.RemoveAt(0);
          GetParameters().AddParameter(p);
        }

      // Brings `sqlParamList` back in step with the new collection.
      RebuildParameterList();
      return newSql.ToString();
    }

    protected override string CreateStoredProcSql(string procName)
    {
      throw new NotSupportedException("Stored procedures are not supported in SQLite Server.");
    }

    protected override void DescribeProcedure(string procName)
    {
      throw new NotSupportedException("Stored procedures are not supported in SQLite Server.");
    }

    /// <summary>
    /// The rebuild runs first so that the marker scan looks names up against the current user
    /// parameters.
    /// </summary>
    protected override void ParseSqlParameters(string sqlString)
    {
      RebuildParameterList();
      RewriteParameterMarkers(sqlString);
    }

    /// <summary>
    /// For example, maxRows 5 with startRow 0 appends `LIMIT 5`; 5 and 10 append `LIMIT 5 OFFSET
    /// 10`; 0 and 10 append `LIMIT -1 OFFSET 10`; 0 and 0 return the text as it is.
    /// </summary>
    private string GetPageSql(string sqlString, int startRow, int maxRows)
    {
      if (0 == maxRows && 0 == startRow) 
        return sqlString;
      
      StringBuilder sb = new StringBuilder(sqlString);

      if (maxRows > 0)
      {
        sb.Append("\r\n LIMIT ");
        sb.Append(maxRows);
      }

      if (startRow > 0)
      {
        // SQLite takes OFFSET only after a LIMIT; -1 means no limit.
        if (maxRows <= 0)
          sb.Append("\r\n LIMIT -1");
        sb.Append("\r\n OFFSET ");
        sb.Append(startRow);
      }


      return sb.ToString();
    }

    internal string GetCommandSql()
    {
      return CreateSql();
    }

    protected override string CreateSql()
    {
      connection.GetNativeConnection();
      return base.CreateSql();
    }

    /// <summary>
    /// Builds the native command over the paged SQL. The parameter list is rebuilt, and when
    /// checking is on and the command is not yet prepared, the SQL is regenerated first. The
    /// returned processor is what `InternalExecute` later gets back as `executer`.
    /// </summary>
    protected override IDisposable InternalPrepare(bool isPrepare, int startRow, int maxRows)
    {
      SqliteProviderConnection connection = this.connection.GetNativeConnection();
      RebuildParameterList();

      if (ParameterCheck && !IsPrepared)
        CreateSql();

      SQLiteDbMonitor.TracePrepare(MonitorTracePoint.BeforeEvent, this, Sql);
      NativeCommand processor = new NativeCommand(connection, GetPageSql(Sql, startRow, maxRows));
      if (this.CommandTimeout > 0)
        processor.SetTimeout(this.CommandTimeout);
      processor.SetParameterCheck(ParameterCheck);

      try
      {
        if (!isPrepare)
          processor.Prepare();

        SQLiteDbMonitor.TracePrepare(MonitorTracePoint.AfterEvent, this, Sql);
      }
      catch (Exception ae)
      {
        // Failure path: trace the error, let the native connection handle it, raise the
        // connection's error event for `SQLiteException`, then rethrow the original exception.
        SqliteProviderConnection error_connection = GetConnection().GetNativeConnection();
        SQLiteDbMonitor.TraceError(ae, error_connection);
        error_connection.HandleConnectionError(ae);
        if (ae is SQLiteException)
          this.connection.OnErrorRaised((object)this, (SQLiteException)ae);
        throw;
      }

      processor.SetPrepared(isPrepare);
      return processor;
    }

    /// <summary>
    /// Refuses to run when the native connection has no pool but still reports a pending
    /// transaction id. Otherwise it binds `sqlParamList`, prepares the processor if needed,
    /// executes, and returns a reader over the processor.
    /// </summary>
    protected override DbDataReader InternalExecute(CommandBehavior behavior, IDisposable executer, int startRow, int maxRows)
    {
      SqliteProviderConnection connection = this.connection.GetNativeConnection();

      if (connection.GetPool() == null && connection.GetPendingTransactionId() != null)
        throw new InvalidOperationException(ResourceText.GetString("TransactionNotDisposed"));

      NativeCommand processor = (NativeCommand)executer;
      SQLiteDataReader reader = null;

      try
      {
        processor.SetParameters(sqlParamList);

        if (!processor.IsPrepared())
        {
          processor.EnsureCommand();
          processor.PrepareCommand();
        }

        SQLiteDbMonitor.TraceExecute(MonitorTracePoint.BeforeEvent, this, processor.GetCommandText(), -1);

        if (this.CommandTimeout > 0)
          processor.SetTimeout(this.CommandTimeout);
        processor.SetParameterCheck(ParameterCheck);

        // The reader is created before `Execute`, so a failure during execution can dispose it in
        // the catch block below.
        reader = new SQLiteDataReader(this, processor, behavior);

        processor.Execute();
        reader.Reset();

   	    // Stores the database's last insert row id after every execution, including statements
   	    // that insert nothing.
   	    this.rowsAffected = processor.GetConnection().GetDatabase().GetLastInsertRowId();

        SQLiteDbMonitor.TraceExecute(MonitorTracePoint.AfterEvent, this, processor.GetCommandText(), -1);

        return reader;
      }
      catch (Exception ae)
      {
        SqliteProviderConnection error_connection = this.connection.GetNativeConnection();
        SQLiteDbMonitor.TraceError(ae, connection);
        if (reader != null)
          ((DbDataReader)reader).Dispose();
        SQLiteException e = ae as SQLiteException;
        error_connection.HandleConnectionError(ae);
        if (e != null)
          this.connection.OnErrorRaised((object)this, e);
        throw;
      }
    }

    /// <summary>
    /// Only Input parameters are kept, and every other direction throws `NotSupportedException`.
    /// The list is emptied first, so for [Input a, Output b] the throw at b leaves `sqlParamList`
    /// holding only a.
    /// </summary>
    internal void RebuildParameterList()
    {
      if (this.parameters == null)
        return;

      sqlParamList.Clear();

      if (this.parameters.Count == 0)
        return;

      for (int i = 0; i < this.parameters.Count; i++)
      {
        SQLiteParameter p = this.parameters.ParameterAt(i);
        switch (p.Direction)
        {
          case ParameterDirection.Input:
            {
              sqlParamList.Add(p);
              break;
            }
          case ParameterDirection.InputOutput:
            {
              throw new NotSupportedException(string.Format("Parameter {0} direction {1} is not supported.", p.ParameterName, p.Direction.ToString()));
            }
          case ParameterDirection.Output:
          case ParameterDirection.ReturnValue:
            {
              throw new NotSupportedException(string.Format("Parameter {0} direction {1} is not supported.", p.ParameterName, p.Direction.ToString()));
            }
        }
      }
    }

    /// <summary>
    /// Interrupts the operation running on the native store, with the same error path as execution.
    /// </summary>
    public override void Cancel()
    {
      try
      {
        connection.GetNativeConnection().GetStore().Interrupt();
      }
      catch (Exception ae)
      {
        SqliteProviderConnection error_connection = GetConnection().GetNativeConnection();
        SQLiteDbMonitor.TraceError(ae, error_connection);
        error_connection.HandleConnectionError(ae);
        if (ae is SQLiteException)
          this.connection.OnErrorRaised((object)this, (SQLiteException)ae);
        throw;
      }
    }

    public SQLiteDataReader ExecuteDataReader()
    {
      return (SQLiteDataReader)base.ExecuteReader(CommandBehavior.Default);
    }

    public new SQLiteDataReader ExecuteReader(CommandBehavior behavior)
    {
      return (SQLiteDataReader)base.ExecuteReader(behavior);
    }

    public new SQLiteDataReader ExecutePageReader(CommandBehavior behavior, int startRecord, int maxRecords)
    {
      return (SQLiteDataReader)base.ExecutePageReader(behavior, startRecord, maxRecords);
    }

    public SQLiteDataReader CompleteReader(IAsyncResult asyncResult)
    {
      return (SQLiteDataReader)base.EndExecuteReader(asyncResult);
    }

    public SQLiteParameter NewParameter()
    {
      return new SQLiteParameter();
    }

    protected override DbParameter CreateDbParameter()
    {
      return NewParameter();
    }

    /// <summary>
    /// Builds an independent copy: each parameter is copied with `Copy`, and assigning
    /// `CommandTimeout` marks the clone's timeout as explicitly set.
    /// </summary>
    public SQLiteDbCommand CloneCommand()
    {
      SQLiteDbCommand command = new SQLiteDbCommand();
      command.SetConnection(GetConnection());
      command.CommandType = CommandType;
      command.CommandText = CommandText;
      command.CommandTimeout = CommandTimeout;
      command.DesignTimeVisible = DesignTimeVisible;
      command.Transaction = Transaction;
      command.UpdatedRowSource = UpdatedRowSource;

      foreach (SQLiteParameter p in GetParameters())
        command.GetParameters().AddParameter(p.Copy());

      command.ParameterCheck = ParameterCheck;
      command.UpdatedRowSource = UpdatedRowSource;
      return command;
    }

    object ICloneable.Clone()
    {
      return CloneCommand();
    }

    /// <summary>
    /// Does nothing when the collection has never been created; otherwise it empties both the
    /// collection and `sqlParamList`.
    /// </summary>
    protected override void ClearParameters()
    {
      if (this.parameters != null)
      {
        this.parameters.Clear();
        this.sqlParamList.Clear();
      }
    }

    public long GetLastInsertId()
    {
      return rowsAffected;
    }

    /// <summary>
    /// Unlike `SetConnection`, the setter raises no property-changing notice and applies no default
    /// timeout; the first non-null connection registers the command with the design-time registry.
    /// </summary>
    protected override DbConnection DbConnection
    {
      get { return connection; }
      set 
      {
        connection = (SQLiteConnection)value;
        if (connection != null && designTimeVisible) 
        {
          DesignTimeCommandRegistry.RegisterCommand(connection.ag().b(), (DbCommandBase)this);
          designTimeVisible = false;
        }
      }
    }

    protected override DbParameterCollection DbParameterCollection
    {
      get { return GetParameters(); }
    }

    /// <summary>
    /// Reads the connection's active transaction; the setter discards the value it is given.
    /// </summary>
    protected override DbTransaction DbTransaction
    {
      get
      {
        if (connection == null)
          return null;
        return connection.GetActiveTransaction();
      }
      set
      { 
      }
    }
	
	[EditorBrowsable(EditorBrowsableState.Advanced)]
    public override int CommandTimeout 
    { 
      get { return base.CommandTimeout; }
      // Marks the timeout as explicit, so a later `SetConnection` will not replace it.
      set
      { 
        base.CommandTimeout = value;
        commandTimeoutIsSetted = true;
      }
    }
    
    public override string CommandText
    {
      get { return base.CommandText; }
      set { base.CommandText = value; }
    }

    public override CommandType CommandType
    {
      get { return base.CommandType; }
      set 
      {
        // Stored procedures are rejected here, at the point of assignment, rather than at
        // execution.
        if (value == CommandType.StoredProcedure)
          throw new NotSupportedException("Stored procedures are not supported in SQLite Server.");
        base.CommandType = value;
      }
    }
    
    public SQLiteConnection GetConnection()
    {
      return connection;
    }

    /// <summary>
    /// Acts only when the connection actually changes. If no timeout was set explicitly, it takes
    /// the connection's default through the `CommandTimeout` setter, then clears the flag that the
    /// setter raised, so the next connection can still supply its own default.
    /// </summary>
    public void SetConnection(SQLiteConnection value)
    {
      if (connection != value)
      {
        PropertyChanging();
        connection = value;
        if (!commandTimeoutIsSetted && connection != null)
        {
          ConnectionOptions2 options = connection.GetOptions() as ConnectionOptions2;
          if (options != null)
          {
            CommandTimeout = options.GetDefaultCommandTimeout();
            commandTimeoutIsSetted = false;
          }
        }
      }
    }

    /// <summary>
    /// Lazily creates the collection, owned by this command, together with `sqlParamList`.
    /// </summary>
    public SQLiteParameterCollection GetParameters()
    {
      if (this.parameters == null)
      {
        this.parameters = new SQLiteParameterCollection(this);
        this.sqlParamList = new ArrayList();
      }
      return this.parameters;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override UpdateRowSource UpdatedRowSource 
    {
      get { return base.UpdatedRowSource; }
      set { base.UpdatedRowSource = value; }
    }

    /// <summary>
    /// Taken from the connection, so it throws when no connection is set.
    /// </summary>
    protected override ILocalFailoverManager FailoverManager
    {
      get { return connection.GetFailoverManager(); }
    }
  }
}
