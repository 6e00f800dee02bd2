namespace Devart.Data.SQLite
{
  /// <summary>
  /// A class representing a connection to SQLite.
  /// </summary>
  [global::System.ComponentModel.DesignTimeVisible(true)]
  [global::System.ComponentModel.Designer("Devart.Data.SQLite.Design.SQLiteConnectionDesigner, Devart.Data.SQLite.Design")]
  [global::System.ComponentModel.TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
  [global::Devart.Common.ResourceKey("SQLiteConnection_Description")]
  [global::System.ComponentModel.ToolboxItem(true)]
  [global::System.ComponentModel.Design.Serialization.DesignerSerializer("Devart.Data.SQLite.Design.SQLiteConnectionSerializer, Devart.Data.SQLite.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  internal class SQLiteConnection : global::Devart.Common.ProxyConnection, global::System.Data.IDbConnection, global::System.ICloneable
  {
    private static readonly object errorEventKey = new object();

    private SQLiteTransaction activeTransaction;

    internal global::System.Collections.Generic.Dictionary<string, NativeCallbackBinding> functions;

    private bool extensionsEnabled;

    /// <summary>
    /// Initializes a new instance of the SQLiteConnection class.
    /// </summary>
    public SQLiteConnection()
      : base(DriverHolder.Instance2)
    {
      // Function keys are compared case-insensitively in the invariant culture, so "MyFunc : 2"
      // and "myfunc : 2" name the same entry.
      this.functions = new global::System.Collections.Generic.Dictionary<string, NativeCallbackBinding>(global::System.StringComparer.InvariantCultureIgnoreCase);
      NativeMethods.LoadEngine();
    }

    internal SQLiteConnection(SQLiteConnection connection)
      : base(connection)
    {
      // A clone starts with an empty registry. Functions registered on the source connection are
      // not carried over, and built-ins are registered again when the clone opens.
      this.functions = new global::System.Collections.Generic.Dictionary<string, NativeCallbackBinding>(global::System.StringComparer.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Initializes a new instance of the SQLiteConnection class with the specified connection string.
    /// </summary>
    /// <param name="connectionString">The connection used to open the database.</param>
    public SQLiteConnection(string connectionString)
      : this()
    {
      this.ConnectionString = connectionString;
    }

    internal SqliteProviderConnection GetNativeConnection()
    {
      // The lock serialises access to the native connection object, which may be missing while the
      // connection is closed.
      lock (this)
      {
        SqliteProviderConnection providerConnection = this.GetProvider() as SqliteProviderConnection;
        if (providerConnection == null)
          throw new global::System.InvalidOperationException(Devart.Common.ResourceText.GetString("ConnMustOpen"));
        return providerConnection;
      }
    }

    /// <summary>
    /// Opens a connection with the settings specified by the ConnectionString.
    /// </summary>
    public override void Open2()
    {
      // Open does nothing on a connection that is already open, so built-in functions are never
      // registered twice.
      if (this.State != global::System.Data.ConnectionState.Open)
      {
        try
        {
          base.Open();
          // Built-in functions can only be registered after the base open succeeds, because
          // registration requires the Open state.
          this.RegisterBuiltInFunctions();
        }
        catch (SQLiteException exception)
        {
          // Error handlers are notified before the exception is rethrown, and only for
          // SQLiteException. Other failures propagate without raising the event.
          this.OnErrorRaised(this, exception);
          throw;
        }
      }
    }

    /// <summary>
    /// Clears all connection pools.
    /// </summary>
    public static void ClearAllPools()
    {
      SQLiteConnection.SetPooling(false);
    }

    public static void SetPooling(bool pooling)
    {
      DriverHolder.Instance2.SetPooling(pooling);
    }

    /// <summary>
    /// Clears the pool of the specified connection.
    /// </summary>
    /// <param name="connection">Specifies a SQLite connection.</param>
    public static void ClearPool(SQLiteConnection connection)
    {
      DriverHolder.Instance2.ClearPool(connection);
    }

    /// <summary>
    /// Begins a database transaction.
    /// </summary>
    /// <returns>An SQLiteTransaction object representing the new transaction.</returns>
    public new SQLiteTransaction BeginTransaction()
    {
      return this.BeginTransaction(global::System.Data.IsolationLevel.Serializable);
    }

    /// <summary>
    /// Begins a database transaction with the specified isolation level.
    /// </summary>
    /// <param name="isolationLevel">The Serializable setting starts a transaction with "BEGIN EXCLUSIVE". The other isolation levels starts a transaction with "BEGIN DEFERRED".</param>
    /// <returns>An SQLiteTransaction object representing the new transaction.</returns>
    public new SQLiteTransaction BeginTransaction(global::System.Data.IsolationLevel isolationLevel)
    {
      // Only Serializable maps to an exclusive lock. Every other isolation level, including
      // Unspecified, starts a deferred transaction.
      return this.BeginTransaction(isolationLevel != global::System.Data.IsolationLevel.Serializable ? TransactionBehavior.Deferred : TransactionBehavior.Exclusive);
    }

    /// <summary>
    /// Begins a database transaction for the specified table lock mode.
    /// </summary>
    /// <param name="lockMode">Specifies the table lock mode.</param>
    /// <returns>An SQLiteTransaction object representing the new transaction.</returns>
    public SQLiteTransaction BeginTransaction(TransactionBehavior lockMode)
    {
      // The base begin notifications wrap the construction of the transaction. The state handlers
      // are attached only afterwards, so later commits and rollbacks of this transaction reach the
      // base class.
      base.OnTransactionStateChanging(global::Devart.Common.TransactionAction.Begin);
      SQLiteTransaction transaction = new SQLiteTransaction(this, lockMode);
      base.OnTransactionStateChanged(global::Devart.Common.TransactionAction.Begin);
      transaction.StateChanging += new global::Devart.Common.TransactionStateChangingEventHandler(base.HandleTransactionStateChanging);
      transaction.StateChanged += new global::Devart.Common.TransactionStateChangedEventHandler(base.HandleTransactionStateChanged);
      return transaction;
    }

    /// <summary>
    /// Commits the current transaction.
    /// </summary>
    public void Commit()
    {
      global::Devart.Common.Utils.CheckConnectionOpen(this);
      SQLiteDbMonitor.TraceCommit(global::Devart.Common.MonitorTracePoint.BeforeEvent, this);
      SQLiteDbCommand command = new SQLiteDbCommand("COMMIT", this);
      try
      {
        command.ExecuteNonQuery();
        // The active transaction is cleared only after COMMIT succeeds. On failure, the
        // transaction is still recorded as active.
        this.SetActiveTransaction((SQLiteTransaction)null);
      }
      catch (global::System.Exception exception)
      {
        SQLiteDbMonitor.TraceError(exception, this.GetNativeConnection());
        SqliteProviderConnection providerConnection = this.GetNativeConnection();
        SQLiteException sqliteException = exception as SQLiteException;
        // The native connection handles the error before the Error event fires, so handlers see
        // the connection after that handling.
        providerConnection.HandleConnectionError(exception);
        if (sqliteException != null)
          this.OnErrorRaised(this, sqliteException);
        throw;
      }
      finally
      {
        ((global::System.ComponentModel.Component)command).Dispose();
      }
      SQLiteDbMonitor.TraceCommit(global::Devart.Common.MonitorTracePoint.AfterEvent, this);
    }

    /// <summary>
    /// Rolls back the current transaction.
    /// </summary>
    public void Rollback()
    {
      global::Devart.Common.Utils.CheckConnectionOpen(this);
      SQLiteDbMonitor.TraceRollback(global::Devart.Common.MonitorTracePoint.BeforeEvent, this);
      SQLiteDbCommand command = new SQLiteDbCommand("ROLLBACK", this);
      try
      {
        // As with Commit, the active transaction is cleared only after ROLLBACK succeeds.
        command.ExecuteNonQuery();
        this.SetActiveTransaction((SQLiteTransaction)null);
      }
      catch (global::System.Exception exception)
      {
        SQLiteDbMonitor.TraceError(exception, this.GetNativeConnection());
        SqliteProviderConnection providerConnection = this.GetNativeConnection();
        SQLiteException sqliteException = exception as SQLiteException;
        providerConnection.HandleConnectionError(exception);
        if (sqliteException != null)
          this.OnErrorRaised(this, sqliteException);
        throw;
      }
      finally
      {
        ((global::System.ComponentModel.Component)command).Dispose();
      }
      SQLiteDbMonitor.TraceRollback(global::Devart.Common.MonitorTracePoint.AfterEvent, this);
    }

    /// <summary>
    /// Determines whether an user-defined function is already registered.
    /// </summary>
    /// <param name="name">User-defined function name.</param>
    /// <param name="argumentsCount">Arguments count of user-defined function.</param>
    public bool HasFunction(string name, int argumentsCount = 0)
    {
      string key = name + " : " + argumentsCount.ToString();
      return this.functions.ContainsKey(key);
    }

    /// <summary>
    /// Determines whether an user-defined function is already registered.
    /// </summary>
    public bool HasFunction(FunctionBase function)
    {
      return this.HasFunction(function.GetName(), function.GetArgumentCount());
    }

    /// <summary>
    /// Registers user-defined function in connection.
    /// </summary>
    public void RegisterFunction(FunctionBase function)
    {
      this.RegisterFunctionCore(function, false);
    }

    private void RegisterBuiltInFunction(FunctionBase function)
    {
      this.RegisterFunctionCore(function, true);
    }

    private void RegisterFunctionCore(FunctionBase function, bool isBuiltIn)
    {
      if (this.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Database should be opened before registering a function.");
      SqliteProviderConnection providerConnection = this.GetNativeConnection();
      // With no native store, registration is silently skipped and nothing is recorded in the
      // registry.
      if (providerConnection.GetStore() == null)
        return;
      // The binding is kept in the registry so its delegates stay reachable for as long as native
      // code may call them.
      NativeCallbackBinding binding = new NativeCallbackBinding(this, function, isBuiltIn);
      if (function is SQLiteScalarFunctionBase)
        providerConnection.GetStore().BindFunction(function.GetName(), function.GetArgumentCount(), binding.ReadDelegate, (NativeScalarCallback)null, (NativeFinalCallback)null);
      else if (function is AggregateFunction2)
        providerConnection.GetStore().BindFunction(function.GetName(), function.GetArgumentCount(), (NativeScalarCallback)null, binding.WriteDelegate, binding.CloseDelegate);
      else if (function is SQLiteCollation)
        providerConnection.GetStore().BindCollation(function.GetName(), binding.ReadRowsDelegate, binding.WriteRowsDelegate);
      string name = function.GetName();
      string separator = " : ";
      int argumentsCount = function.GetArgumentCount();
      // The registry key joins the name and the argument count, for example "sum2 : 3". The same
      // name can therefore hold one entry per arity. Collations are removed under the count -1, so
      // for them to match, c() and b() of a collation must give that form.
      string key = name + separator + argumentsCount.ToString();
      // Re-registering the same name and arity replaces the earlier binding. The old binding is
      // dropped from the registry without being disposed.
      if (this.functions.ContainsKey(key))
        this.functions.Remove(key);
      this.functions.Add(key, binding);
    }

    /// <summary>
    /// Registers a progress handler delegate.
    /// </summary>
    public void SetProgressHandler(ProgressHandler handler)
    {
      this.SetProgressHandler(handler, 1);
    }

    /// <summary>
    /// Registers a progress handler delegate.
    /// </summary>
    /// <param name="numberOfVirtualMachineInstructions">The approximate number of virtual machine instructions that are evaluated between successive invocations of the registered progress handler delegate.</param>
    public void SetProgressHandler(ProgressHandler handler, int numberOfVirtualMachineInstructions)
    {
      if (this.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Database should be opened before registering a progress handler.");
      SqliteProviderConnection providerConnection = this.GetNativeConnection();
      if (providerConnection.GetStore() != null)
        providerConnection.GetStore().SetProgressHandler(handler, numberOfVirtualMachineInstructions);
    }

    /// <summary>
    /// Remove a previously registered progress handler delegate.
    /// </summary>
    public void ClearProgressHandler()
    {
      this.SetProgressHandler((ProgressHandler)null, 1);
    }

    /// <summary>
    /// Unregisters a previously registered user-defined function.
    /// </summary>
    /// <param name="name">User-defined function name.</param>
    /// <param name="argumentsCount">Arguments count of user-defined function.</param>
    public void RemoveFunction(string name, int argumentsCount)
    {
      // The native registration is cleared before the managed binding is disposed. This way native
      // code cannot call back into a disposed binding.
      this.DeclareFunction(name, argumentsCount, false);
      string key = name + " : " + argumentsCount.ToString();
      if (this.functions.ContainsKey(key))
      {
        this.functions[key].Dispose();
        this.functions.Remove(key);
      }
    }

    /// <summary>
    /// Removes the user-defined collation sequence callback.
    /// </summary>
    public void RemoveFunction(string name)
    {
      int argumentsCount = -1;
      // A collation is registered under the argument count -1. This key form must match the key
      // used when the collation was added.
      this.DeclareFunction(name, argumentsCount, true);
      string key = name + " : " + argumentsCount.ToString();
      if (this.functions.ContainsKey(key))
      {
        this.functions[key].Dispose();
        this.functions.Remove(key);
      }
    }

    internal void DeclareFunction(string name, int argumentsCount, bool isCollation)
    {
      if (this.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Database should be opened before registering a function.");
      SqliteProviderConnection providerConnection = this.GetNativeConnection();
      if (providerConnection.GetStore() == null)
        return;
      if (isCollation)
      {
        providerConnection.GetStore().BindCollation(name, (NativeDestroyCallback)null, (NativeDestroyCallback)null);
        return;
      }
      providerConnection.GetStore().BindFunction(name, argumentsCount, (NativeScalarCallback)null, (NativeScalarCallback)null, (NativeFinalCallback)null);
    }

    /// <summary>
    /// Unregisters a previously registered user-defined function.
    /// </summary>
    public void UnregisterFunction(FunctionBase function)
    {
      if (function is SQLiteCollation)
      {
        this.RemoveFunction(function.GetName());
        return;
      }
      this.RemoveFunction(function.GetName(), function.GetArgumentCount());
    }

    /// <summary>
    /// Loads an extension.
    /// </summary>
    public void LoadExtension(string fileName)
    {
      this.LoadExtension(fileName, (string)null);
    }

    /// <summary>
    /// Enables or disables extension loading.
    /// </summary>
    public void EnableExtensions(bool enable)
    {
      if (this.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Database should be opened before enabling extensions.");
      // The native call is made only when the requested state differs from the cached flag. The
      // flag is updated only after that call returns, so a throwing call leaves the cache
      // unchanged.
      if (enable != this.extensionsEnabled)
      {
        SqliteProviderConnection providerConnection = this.GetNativeConnection();
        if (providerConnection != null)
        {
          providerConnection.GetStore().EnableExtensions(enable);
          this.extensionsEnabled = enable;
        }
      }
    }

    /// <summary>
    /// Loads an extension.
    /// </summary>
    public void LoadExtension(string fileName, string entryPoint)
    {
      if (this.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Database should be opened before loading a extension.");
      SqliteProviderConnection providerConnection = this.GetNativeConnection();
      if (providerConnection != null)
      {
        bool enabledHere = false;
        try
        {
          if (!this.extensionsEnabled)
          {
            providerConnection.GetStore().EnableExtensions(true);
            enabledHere = true;
          }
          providerConnection.GetStore().LoadExtension(fileName, entryPoint);
        }
        finally
        {
          // Only the state this method changed is restored. If loading had been enabled through
          // EnableExtensions, it stays enabled.
          if (enabledHere)
            providerConnection.GetStore().EnableExtensions(false);
        }
      }
    }

    internal void ApplyKey(string databaseName)
    {
      this.GetNativeConnection().GetStore().SetAttachedDatabaseKey(databaseName);
    }

    internal void ApplyMainKey()
    {
      this.GetNativeConnection().GetStore().SetAttachedDatabaseKey("main");
    }

    /// <summary>
    /// Changes the password to a specified database.
    /// </summary>
    public void ChangePassword(string password)
    {
      ConnectionOptions2 options = this.GetOptions() as ConnectionOptions2;
      if (options == null)
        return;
      // Any encryption mode not listed here is rejected before the open-state check. An
      // unsupported mode therefore fails with NotSupportedException even on a closed connection.
      if (options.GetEncryption() != EncryptionMode.See && options.GetEncryption() != EncryptionMode.SqliteCrypt && options.GetEncryption() != EncryptionMode.SqlCipher && options.GetEncryption() != EncryptionMode.DevartCipher1 && options.GetEncryption() != EncryptionMode.DevartCipher2 && options.GetEncryption() != EncryptionMode.DevartCipher3 && options.GetEncryption() != EncryptionMode.DevartCipher4 && options.GetEncryption() != EncryptionMode.DevartCipher5 && options.GetEncryption() != EncryptionMode.DevartCipher6 && options.GetEncryption() != EncryptionMode.DevartCipher7)
        throw new global::System.NotSupportedException("Password changing is supported only for Devart-encrypted, SEE-encrypted, " + "SQLCipher-encrypted or SQLiteCrypt-encrypted databases.");
      if (this.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Database must be opened before changing the password.");
      SqliteProviderConnection providerConnection = this.GetNativeConnection();
      if (providerConnection != null)
      {
        if (options.GetEncryption() == EncryptionMode.DevartCipher1 || options.GetEncryption() == EncryptionMode.DevartCipher2 || options.GetEncryption() == EncryptionMode.DevartCipher3 || options.GetEncryption() == EncryptionMode.DevartCipher4 || options.GetEncryption() == EncryptionMode.DevartCipher5 || options.GetEncryption() == EncryptionMode.DevartCipher6 || options.GetEncryption() == EncryptionMode.DevartCipher7)
        {
          // For the Devart cipher modes, the encryption mode and the option value passed here are
          // applied before the new password is set. The new key is then written with that cipher.
          providerConnection.SetEncryption(options.GetEncryption());
          providerConnection.GetStore().SetPassword(options.GetPassword());
          providerConnection.GetStore().ChangePassword(password);
        }
        else if (options.GetEncryption() == EncryptionMode.See)
          providerConnection.GetStore().ChangePassword(password);
        else if (options.GetEncryption() == EncryptionMode.SqliteCrypt)
          providerConnection.ChangeKey(password);
        else if (options.GetEncryption() == EncryptionMode.SqlCipher)
          providerConnection.ChangeKey(password);
        // The new password is written back into the connection string so that a later reopen or
        // Clone uses the changed key.
        this.SetConnectionStringValue("Password", (object)password);
      }
    }

    /// <summary>
    /// Exports a plain-text database to encrypted.
    /// </summary>
    public void ExportEncrypted(string fileName, string key)
    {
      ConnectionOptions2 options = this.GetOptions() as ConnectionOptions2;
      if (options == null)
        return;
      if (options.GetEncryption() != EncryptionMode.SqlCipher)
        throw new global::System.NotSupportedException("Only the SQLCipher extension supports this operation.");
      // The export refuses to overwrite an existing file. If the file does not exist, ATTACH
      // creates it.
      if (global::System.IO.File.Exists(fileName))
        throw new global::System.InvalidOperationException(string.Format("File '{0}' already exists.", (object)fileName));
      if (this.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Database must be opened before exporting it.");
      SQLiteDbCommand command = this.CreateSQLiteCommand();
      // Both the file name and the key are embedded as quoted SQL literals, so single quotes are
      // doubled first. For example, O'Brien becomes O''Brien. A null value becomes an empty
      // literal.
      command.CommandText = string.Format("ATTACH DATABASE '{0}' AS encrypted KEY '{1}'", (object)SQLiteConnection.EscapeLiteral(fileName), (object)SQLiteConnection.EscapeLiteral(key));
      command.ExecuteNonQuery();
      // sqlcipher_export copies the schema and data of the main database into the attached
      // "encrypted" database. The DETACH then releases the new file.
      command.CommandText = "SELECT sqlcipher_export('encrypted')";
      command.ExecuteNonQuery();
      command.CommandText = "DETACH DATABASE encrypted";
      command.ExecuteNonQuery();
    }

    private static string EscapeLiteral(string value)
    {
      if (value == null)
        return string.Empty;
      return value.Replace("'", "''");
    }

    /// <summary>
    /// Creates and returns a SQLiteCommand object associated with the SQLiteConnection.
    /// </summary>
    /// <returns>A SQLiteCommand object.</returns>
    global::System.Data.IDbCommand global::System.Data.IDbConnection.CreateCommand()
    {
      return (global::System.Data.IDbCommand)this.CreateDbCommand();
    }

    /// <summary>
    /// Creates and returns a SQLiteCommand object associated with the SQLiteConnection.
    /// </summary>
    /// <returns>A SQLiteCommand object.</returns>
    public SQLiteDbCommand CreateSQLiteCommand()
    {
      return (SQLiteDbCommand)this.CreateDbCommand();
    }

    protected override global::System.Data.Common.DbCommand CreateDbCommand()
    {
      SQLiteDbCommand command = (SQLiteDbCommand)base.CreateDbCommand();
      ConnectionOptions2 options = this.GetOptions() as ConnectionOptions2;
      // Each new command inherits the default command timeout from the connection options.
      if (options != null)
        command.CommandTimeout = options.GetDefaultCommandTimeout();
      return command;
    }

    /// <summary>
    /// Creates a deep copy of this connection.
    /// </summary>
    public new object Clone()
    {
      return (object)new SQLiteConnection(this);
    }

    private void SetConnectionStringValue(string keyword, object value)
    {
      // The current connection string is parsed and rebuilt, so setting one keyword leaves the
      // other keywords intact.
      SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(this.ConnectionString);
      ((global::System.Data.Common.DbConnectionStringBuilder)builder)[keyword] = value;
      this.ConnectionString = ((global::System.Data.Common.DbConnectionStringBuilder)builder).ConnectionString;
    }

    /// <summary>
    /// Gets the path to the SQLite database.
    /// </summary>
    public string GetDataSource()
    {
      return this.GetDataSourceCore();
    }

    /// <summary>
    /// Sets the path to the SQLite database.
    /// </summary>
    public void SetDataSource(string value)
    {
      this.SetDataSourceCore(value);
    }

    protected override string GetDataSourceCore()
    {
      // While the connection is open, the path comes from the native connection. Otherwise it
      // comes from the parsed options, or is empty if there are none.
      SqliteProviderConnection providerConnection = this.GetProvider() as SqliteProviderConnection;
      if (providerConnection != null)
        return providerConnection.GetDatabaseFile();
      ConnectionOptions2 options = this.GetOptions() as ConnectionOptions2;
      if (options == null)
        return "";
      return options.GetDataSource();
    }

    protected override void SetDataSourceCore(string value)
    {
      // Setting the same path does nothing. On an open connection, a new path closes the
      // connection, rewrites the connection string and reopens it.
      if (this.GetDataSourceCore() != value)
      {
        if (this.State == global::System.Data.ConnectionState.Open)
        {
          this.Close();
          this.SetConnectionStringValue("Data Source", (object)value);
          this.Open();
        }
        else
          this.SetConnectionStringValue("Data Source", (object)value);
      }
    }

    /// <summary>
    /// Gets the default database name.
    /// </summary>
    public override string GetDatabase()
    {
      return "main";
    }

    /// <summary>
    /// Gets a value indicating whether a UTF-16 encoding is used.
    /// </summary>
    public bool GetUtf16()
    {
      ConnectionOptions2 options = this.GetOptions() as ConnectionOptions2;
      if (options == null)
        return false;
      return options.GetUtf16();
    }

    /// <summary>
    /// Sets a value indicating whether a UTF-16 encoding is used.
    /// </summary>
    public void SetUtf16(bool value)
    {
      if (this.GetUtf16() != value)
      {
        // Changing the encoding closes any connection that is not closed, and it is not reopened.
        // The caller must call Open again.
        if (this.State != global::System.Data.ConnectionState.Closed)
          this.Close();
        this.SetConnectionStringValue("UTF16", (object)value);
      }
    }

    /// <summary>
    /// Gets the time to wait while locked.
    /// </summary>
    public new int ConnectionTimeout
    {
      get
      {
        return base.ConnectionTimeout;
      }
    }

    /// <summary>
    /// Sets the time to wait while locked.
    /// </summary>
    public void SetConnectionTimeout(int value)
    {
      if (this.ConnectionTimeout != value)
        this.SetConnectionStringValue("Connection Timeout", (object)value);
    }

    protected override int GetConnectionTimeout()
    {
      ConnectionOptions2 options = this.GetOptions() as ConnectionOptions2;
      // Without parsed options, the timeout defaults to 15.
      if (options == null)
        return 15;
      return options.GetConnectionTimeout();
    }

    /// <summary>
    /// Gets a string containing the version of the SQLite database server.
    /// </summary>
    public string GetServerVersion()
    {
      return base.ServerVersion;
    }

    /// <summary>
    /// Gets the string used to open the connection.
    /// </summary>
    public override string GetConnectionString()
    {
      return base.ConnectionString;
    }

    /// <summary>
    /// Sets the string used to open the connection.
    /// </summary>
    public override void SetConnectionString(string value)
    {
      base.ConnectionString = value;
    }

    /// <summary>
    /// Gets a string that represents the state of the connection.
    /// </summary>
    public new global::System.Data.ConnectionState State
    {
      get
      {
        return base.State;
      }
    }

    public void SetState(global::System.Data.ConnectionState state)
    {
      base.SetState(state);
    }

    /// <summary>
    /// Adds a handler that is called when an error occurs.
    /// </summary>
    public void AddErrorHandler(SQLiteErrorEventHandler handler)
    {
      this.Events.AddHandler(SQLiteConnection.errorEventKey, (global::System.Delegate)handler);
    }

    /// <summary>
    /// Removes a handler that is called when an error occurs.
    /// </summary>
    public void RemoveErrorHandler(SQLiteErrorEventHandler handler)
    {
      this.Events.RemoveHandler(SQLiteConnection.errorEventKey, (global::System.Delegate)handler);
    }

    internal bool HasTransactionLock()
    {
      ConnectionOptions2 options = this.GetOptions() as ConnectionOptions2;
      if (options == null)
        return false;
      return options.GetTransactionScopeLocal();
    }

    internal SQLiteTransaction GetActiveTransaction()
    {
      return this.activeTransaction;
    }

    internal void SetActiveTransaction(SQLiteTransaction transaction)
    {
      this.activeTransaction = transaction;
    }

    protected override global::System.Data.Common.DbProviderFactory GetProviderFactory()
    {
      return (global::System.Data.Common.DbProviderFactory)global::Devart.Data.SQLite.ProviderFactoryHolder.Instance;
    }

    /// <summary>
    /// Creates an SQLite database file if it doesn't exist. If the database exists, this method does nothing.
    /// </summary>
    /// <param name="databaseFilePath">The path to the database file.</param>
    public static void CreateDatabaseFile(string databaseFilePath)
    {
      // The file is created empty and its handle is closed at once. SQLite initialises an empty
      // file the first time it opens it.
      if (!global::System.IO.File.Exists(databaseFilePath))
        global::System.IO.File.Create(databaseFilePath).Close();
    }

    public static void EnableSharedCache()
    {
      int result = NativeMethods.sqlite3_enable_shared_cache(1);
      // A positive result from sqlite3_enable_shared_cache is turned into an exception. The
      // setting affects the whole process, not just one connection.
      if (result > 0)
        throw new SQLiteException(result, "A error occurred on the current command.");
    }

    public static void DisableSharedCache()
    {
      int result = NativeMethods.sqlite3_enable_shared_cache(0);
      if (result > 0)
        throw new SQLiteException(result, "A error occurred on the current command.");
    }

    /// <summary>
    /// Create a backup of an SQLiteConnection instance.
    /// </summary>
    /// <param name="destination">Specifies a connection to back up to.</param>
    public void BackupTo(SQLiteConnection destination)
    {
      this.BackupTo(destination, this.Database, destination.Database, 0);
    }

    /// <summary>
    /// Create a backup of an SQLiteConnection instance.
    /// </summary>
    /// <param name="backupTimeout">The backup timeout value.</param>
    public void BackupTo(SQLiteConnection destination, int backupTimeout)
    {
      this.BackupTo(destination, this.Database, destination.Database, backupTimeout);
    }

    /// <summary>
    /// Create a backup of an SQLiteConnection instance.
    /// </summary>
    /// <param name="destinationName">A string containing the name I/O is written in destination SQLiteConnection instance.</param>
    /// <param name="sourceName">A string containing the name I/O is read from source SQLiteConnection instance.</param>
    /// <param name="backupTimeout">The backup timeout value.</param>
    public void BackupTo(SQLiteConnection destination, string destinationName, string sourceName, int backupTimeout)
    {
      // A page count of -1 asks each backup step to copy all remaining pages. Because it is never
      // zero, the loop ends only on DONE or on an exception.
      int pageCount = -1;
      int sleepTime = 100;
      if (this.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Source database should be opened.");
      if (destination == null)
        throw new global::System.ArgumentNullException("destination");
      if (destination.State != global::System.Data.ConnectionState.Open)
        throw new global::System.InvalidOperationException("Destination database should be opened.");
      if (destinationName == null)
        throw new global::System.ArgumentNullException("destinationName");
      if (sourceName == null)
        throw new global::System.ArgumentNullException("sourceName");
      SqliteProviderConnection providerConnection = this.GetNativeConnection();
      if (providerConnection.GetStore() == null)
        return;
      BackupHandle backup = (BackupHandle)null;
      // The start time is taken before the backup handle is created, so the time spent creating it
      // counts toward backupTimeout.
      uint startTicks = (uint)global::System.Environment.TickCount;
      try
      {
        backup = providerConnection.GetStore().StartBackup(destination, destinationName, sourceName);
        do
        {
          int result = providerConnection.GetStore().StepBackup(backup, pageCount);
          // Result 101 is SQLite's DONE code: every page has been copied, so the loop ends and the
          // finally block releases the handle.
          if (result == 101)
            break;
          // Codes 5 (BUSY) and 6 (LOCKED) mean another connection holds the database. The loop
          // waits sleepTime milliseconds and tries the same step again. Code 0 (OK) goes on to the
          // next step, and any other code is raised as an exception.
          if ((result == 6 || result == 5) && sleepTime > 0)
          {
            // The elapsed time is taken in unsigned arithmetic so it stays correct when
            // Environment.TickCount wraps past int.MaxValue. The timeout is in seconds, so 5 means
            // 5000 ms. A timeout of zero or less never expires, and the loop retries until the
            // step stops reporting busy or locked.
            if (backupTimeout > 0 && (uint)(global::System.Environment.TickCount - (int)startTicks) > backupTimeout * 1000)
              throw new SQLiteException(result, "Backup timeout expired.");
            global::System.Threading.Thread.Sleep(sleepTime);
          }
          else if (result != 0 && result != 5 && result != 6)
            throw new SQLiteException(result, "A error occurred on the current command.");
        }
        while (pageCount != 0);
      }
      finally
      {
        // The backup handle is released even when a step throws, so the source and destination are
        // not left locked by an unfinished backup.
        if (backup != null)
          backup.Release();
      }
    }

    internal void OnErrorRaised(object sender, SQLiteException exception)
    {
      SQLiteErrorEventHandler handler = (SQLiteErrorEventHandler)this.Events[SQLiteConnection.errorEventKey];
      if (handler != null)
        handler(sender, new SQLiteErrorEventArgs(exception));
    }

    protected internal override bool HasActiveTransaction()
    {
      return this.activeTransaction != null;
    }

    public string GetName()
    {
      return base.GetName();
    }

    public void SetName(string value)
    {
      base.SetName(value);
    }

    public object GetOwner()
    {
      return base.GetOwner();
    }

    public void SetOwner(object value)
    {
      base.SetOwner(value);
    }

    /// <summary>
    /// Every open registers this fixed set of aggregates and scalar functions as built-ins. A user
    /// function with the same name and arity registered later replaces the built-in entry.
    /// </summary>
    private void RegisterBuiltInFunctions()
    {
      FunctionBase[] builtInFunctions = new FunctionBase[]
      {
        new VarAggregate(),
        new VarPAggregate(),
        new StDevAggregate(),
        new StDevPAggregate(),
        new BuiltInFunction05(),
        new BuiltInFunction06(),
        new BuiltInFunction07(),
        new BuiltInFunction08(),
        new BuiltInFunction09(),
        new BuiltInFunction10(),
        new BuiltInFunction11(),
        new BuiltInFunction12(),
        new BuiltInFunction13(),
        new BuiltInFunction14(),
        new BuiltInFunction15(),
        new BuiltInFunction16(),
        new BuiltInFunction17(),
        new BuiltInFunction18(),
        new BuiltInFunction19(),
        new BuiltInFunction20(),
        new BuiltInFunction21(),
        new BuiltInFunction22(),
        new BuiltInFunction23(),
        new BuiltInFunction24(),
        new BuiltInFunction25(),
        new BuiltInFunction26(),
        new BuiltInFunction27(),
        new BuiltInFunction28(),
        new BuiltInFunction29(),
        new BuiltInFunction30(),
        new BuiltInFunction31(),
        new BuiltInFunction32(),
        new BuiltInFunction33(),
        new BuiltInFunction34(),
        new BuiltInFunction35(),
        new BuiltInFunction36(),
        new BuiltInFunction37(),
        new BuiltInFunction38(),
        new BuiltInFunction39(),
        new BuiltInFunction40(),
        new BuiltInFunction41(),
        new BuiltInFunction42(),
        new BuiltInFunction43(),
        new BuiltInFunction44(),
        new BuiltInFunction45(),
        new BuiltInFunction46(),
        new BuiltInFunction47(),
        new BuiltInFunction48(),
        new BuiltInFunction49(),
        new BuiltInFunction50(),
        new BuiltInFunction51(),
        new BuiltInFunction52(),
        new BuiltInFunction53(),
        new BitwiseAndFunction(),
        new BuiltInFunction55(),
        new BuiltInFunction56(),
        new BuiltInFunction57(),
        new BuiltInFunction58()
      };
      foreach (FunctionBase function in builtInFunctions)
        this.RegisterBuiltInFunction(function);
    }
  }
}
