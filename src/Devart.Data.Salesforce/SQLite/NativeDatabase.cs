// Own code: the connection layer under the internal SQLite classes of the Salesforce cache, written from their
// callers: SQLiteConnection is a ProxyConnection over a pooled SqliteProviderConnection (a ProviderConnectionBase),
// which holds the NativeDatabase; its options are the ConnectionOptions2 parsed from the connection string.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Devart.Data
{
	using Devart.Data.SQLite;

	// The options of an internal SQLite connection, read from its connection string by the SQLite connection
	// string builder; each accessor is one setting under the name its callers use.
	internal partial class ConnectionOptions2
	{
		private readonly SqliteConnectionStringBuilder settings;

		protected ConnectionOptions2() : this(string.Empty)
		{
		}

		public ConnectionOptions2(string connectionString)
		{
			settings = new SqliteConnectionStringBuilder(connectionString);
		}

		public int CommandTimeout { get { return settings.GetDefaultCommandTimeout(); } }

		public bool GetUtf16() { return settings.GetUtf16(); }
		public string GetDataSource() { return settings.GetDataSource(); }
		public bool GetPooling() { return settings.GetPooling(); }
		public int GetDefaultCommandTimeout() { return settings.GetDefaultCommandTimeout(); }
		public int GetConnectionTimeout() { return settings.GetConnectionTimeout(); }
		public int GetBusyTimeout() { return settings.GetBusyTimeout(); }
		public int GetVersion() { return settings.GetVersion(); }
		public bool GetFailIfMissing() { return settings.GetFailIfMissing(); }
		public bool GetReadOnly() { return settings.GetReadOnly(); }
		public bool GetTransactionScopeLocal() { return settings.GetTransactionScopeLocal(); }
		public string GetPassword() { return settings.GetPassword(); }
		public EncryptionMode GetEncryption() { return settings.GetEncryption(); }
		public string ad() { return settings.GetEncryptionLicenseKey(); }
		public string GetLoadExtension() { return settings.GetLoadExtension(); }
		public bool GetEnableLoadExtension() { return settings.GetEnableLoadExtension(); }
		public DateTimeFormatMode GetDateTimeFormat() { return settings.GetDateTimeFormat(); }
		public SynchronousMode GetSynchronous() { return settings.GetSynchronous(); }
		public TempStoreMode GetTempStore() { return settings.GetTempStore(); }
		public string GetTempStoreDirectory() { return settings.GetTempStoreDirectory(); }
		public bool GetFullFsync() { return settings.GetFullFsync(); }
		public ForeignKeyMode GetForeignKeyConstraints() { return settings.GetForeignKeyConstraints(); }
		public bool GetRecursiveTriggers() { return settings.GetRecursiveTriggers(); }
		public bool GetReadUncommitted() { return settings.GetReadUncommitted(); }
		public int GetMaxPageCount() { return settings.GetMaxPageCount(); }
		public bool GetAutomaticIndex() { return settings.GetAutomaticIndex(); }
		public bool GetCountChanges() { return settings.GetCountChanges(); }
		public bool GetCaseSensitiveLike() { return settings.GetCaseSensitiveLike(); }
		public int GetThreads() { return settings.GetThreads(); }
		public bool GetCacheSpill() { return settings.GetCacheSpill(); }
		public JournalMode GetJournalMode() { return settings.GetJournalMode(); }
		public int GetCacheSize() { return settings.GetCacheSize(); }
		public SecureDeleteMode GetSecureDelete() { return settings.GetSecureDelete(); }
		public bool GetCheckpointFullFsync() { return settings.GetCheckpointFullFsync(); }
		public bool GetFullColumnNames() { return settings.GetFullColumnNames(); }
		public LockingMode GetLocking() { return settings.GetLocking(); }
		public bool GetIgnoreCheckConstraints() { return settings.GetIgnoreCheckConstraints(); }
		public bool GetShortColumnNames() { return settings.GetShortColumnNames(); }
		public bool GetLegacyFileFormat() { return settings.GetLegacyFileFormat(); }
		public int GetWalAutoCheckpoint() { return settings.GetWalAutoCheckpoint(); }
		public bool GetCellSizeCheck() { return settings.GetCellSizeCheck(); }
		public int GetPageSize() { return settings.GetPageSize(); }
		public int GetJournalSizeLimit() { return settings.GetJournalSizeLimit(); }
		public AutoVacuumMode GetAutoVacuum() { return settings.GetAutoVacuum(); }
		public bool GetReverseUnorderedSelects() { return settings.GetReverseUnorderedSelects(); }
		public bool GetWritableSchema() { return settings.GetWritableSchema(); }
		public string GetAttach() { return settings.GetAttach(); }
		public bool BinaryGuid() { return settings.GetBinaryGuid(); }
	}
}

namespace Devart.Data.SQLite
{
	// The database file of a provider connection, opened through the served SQLite client.
	internal sealed partial class NativeDatabase : IDisposable
	{
		private readonly bool utf16;
		private readonly DateTimeFormatMode dateTimeFormat;
		private System.Data.SQLite.SQLiteConnection connection;

		// The text encoding (UTF-16 or UTF-8) of a new database and the date format.
		public NativeDatabase(bool utf16, DateTimeFormatMode dateTimeFormat)
		{
			this.utf16 = utf16;
			this.dateTimeFormat = dateTimeFormat;
		}

		internal System.Data.SQLite.SQLiteConnection Connection { get { return connection; } }

		// Opens the file (read-only when asked). An encryption key is applied afterwards (SetPassword).
		public void Open(string fileName, EncryptionMode encryption, string password, bool readOnly)
		{
			System.Data.SQLite.SQLiteConnectionStringBuilder builder = new System.Data.SQLite.SQLiteConnectionStringBuilder();
			builder.DataSource = fileName;
			builder.ReadOnly = readOnly;
			builder.UseUTF16Encoding = utf16;
			connection = new System.Data.SQLite.SQLiteConnection(builder.ConnectionString);
			connection.Open();
		}

		// Whether the database is closed.
		public bool IsClosed()
		{
			return connection == null || connection.State != ConnectionState.Open;
		}

		public void Close()
		{
			if (connection != null)
				connection.Close();
		}

		// The key of an encrypted database, and a new key for it.
		public void SetPassword(string password)
		{
			connection.ChangePassword(password);
		}

		public void ChangePassword(string password)
		{
			connection.ChangePassword(password);
		}

		// Extension loading on or off, and one extension loaded.
		public void EnableExtensions(bool enable)
		{
			connection.EnableExtensions(enable);
		}

		public void LoadExtension(string fileName, string entryPoint)
		{
			if (entryPoint == null)
				connection.LoadExtension(fileName);
			else
				connection.LoadExtension(fileName, entryPoint);
		}

		// The time to wait on a locked database, in milliseconds.
		public void SetBusyTimeout(int busyTimeout)
		{
			connection.BusyTimeout = busyTimeout;
		}

		// The rowid of the last inserted row.
		public long GetLastInsertRowId()
		{
			return connection.LastInsertRowId;
		}

		// The version of the SQLite library.
		public static string GetLibraryVersion()
		{
			return System.Data.SQLite.SQLiteConnection.SQLiteVersion;
		}

		public void Dispose()
		{
			if (connection != null)
				connection.Dispose();
			connection = null;
		}
	}

	// A date or time value of SQLite, kept as text in the database.
	internal sealed partial class SQLiteDateTime
	{
		private readonly DateTimeOffset value;

		public SQLiteDateTime(DateTimeOffset value)
		{
			this.value = value;
		}

		public static SQLiteDateTime Parse(string text)
		{
			return new SQLiteDateTime(DateTimeOffset.Parse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal));
		}

		public TimeSpan Offset { get { return value.Offset; } }
		public TimeSpan TimeOfDay { get { return value.TimeOfDay; } }

		public DateTime ToDateTime()
		{
			return value.DateTime;
		}

		public override string ToString()
		{
			return value.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", System.Globalization.CultureInfo.InvariantCulture);
		}
	}

}

namespace Devart.Common
{
	internal abstract partial class ProviderConnectionBase : IDisposable
	{
		// The database of the connection.
		public Devart.Data.SQLite.NativeDatabase GetDatabase()
		{
			return ((Devart.Data.SQLite.SqliteProviderConnection)this).GetStore();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		protected virtual void OnOpen() { }
		public abstract DbTransaction BeginDbTransaction(System.Data.IsolationLevel level);
		public abstract void BeginSystemTransaction(Guid id, System.Transactions.IsolationLevel level);
		public abstract void RollbackTransaction();
		public abstract void CommitTransaction();
		protected virtual bool IsPoolingEnabled() { return false; }
		// Closing releases the database.
		public virtual void Close() { Dispose(); }
		protected virtual void ReleaseResources() { }
		protected virtual void OnBeforeClose() { }
		protected virtual void OnStateChanged(object where) { }
		public abstract string ClientVersion();
		public abstract string ServerVersion();
		public abstract ConnectionState State();
	}

	internal delegate void TransactionStateChangedEventHandler(object sender, TransactionStateChangeEventArgs e);

	// The connection to the database a driver opens (its provider connection), with the state, the transaction
	// notifications and the commands and readers it keeps; the subclass gives its data source
	// (GetDataSourceCore), database (GetDatabase), connection timeout (GetConnectionTimeout), data-source change
	// (SetDataSourceCore) and provider factory (GetProviderFactory).
	internal abstract partial class ProxyConnection : DbConnection
	{
		private readonly ProxyDriver driver;
		private string connectionString = "";
		private ConnectionState state = ConnectionState.Closed;
		private Devart.Data.ConnectionOptions2 options;
		private ProviderConnectionBase provider;
		private string name;
		private object owner;
		private bool opening;
		private readonly List<WeakReference> commands = new List<WeakReference>();
		private readonly List<WeakReference> readers = new List<WeakReference>();

		protected ProxyConnection(ProxyDriver driver)
		{
			this.driver = driver;
		}

		protected ProxyConnection(ProxyConnection source) : this(source.driver)
		{
			connectionString = source.connectionString;
		}

		public event TransactionStateChangingEventHandler TransactionStateChanging;
		public event TransactionStateChangedEventHandler TransactionStateChanged;

		public override string ConnectionString
		{
			get { return connectionString; }
			set
			{
				if (state != ConnectionState.Closed)
					throw new InvalidOperationException(MessageResources.GetString("ConnectionStringChange"));
				connectionString = value ?? "";
				options = null;
			}
		}

		public override ConnectionState State { get { return state; } }
		public override string Database { get { return GetDatabase(); } }
		public override string DataSource { get { return GetDataSourceCore(); } }
		public override int ConnectionTimeout { get { return GetConnectionTimeout(); } }
		public override string ServerVersion { get { return provider == null ? null : provider.ServerVersion(); } }

		// The options of the connection string, parsed once per string.
		internal object GetOptions()
		{
			if (options == null)
				options = new Devart.Data.ConnectionOptions2(connectionString);
			return options;
		}

		// The provider connection while the connection is open.
		internal ProviderConnectionBase GetProvider()
		{
			return provider;
		}

		// Open runs the subclass's Open2, which opens through here.
		public override void Open()
		{
			if (!opening)
			{
				opening = true;
				try { Open2(); }
				finally { opening = false; }
				return;
			}
			if (state == ConnectionState.Open)
				return;
			provider = driver.Open((Devart.Data.ConnectionOptions2)GetOptions(), this);
			SetState(ConnectionState.Open);
		}

		public virtual void Open2()
		{
			Open();
		}

		public override void Close()
		{
			if (state == ConnectionState.Closed)
				return;
			foreach (WeakReference reference in readers.ToArray())
			{
				DbDataReader reader = reference.Target as DbDataReader;
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}
			readers.Clear();
			ProviderConnectionBase closing = provider;
			provider = null;
			if (closing != null)
				closing.Close();
			SetState(ConnectionState.Closed);
		}

		public override void ChangeDatabase(string databaseName)
		{
			SetDataSourceCore(databaseName);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException();
		}

		// A command of the provider factory on this connection.
		protected override DbCommand CreateDbCommand()
		{
			DbCommand command = GetProviderFactory().CreateCommand();
			command.Connection = this;
			return command;
		}

		// The state a subclass or designer sets.
		internal void SetState(ConnectionState newState)
		{
			ConnectionState old = state;
			state = newState;
			if (old != newState)
				OnStateChange(new StateChangeEventArgs(old, newState));
		}

		// Transaction notifications: before (OnTransactionStateChanging) and after (OnTransactionStateChanged) a transaction is begun, committed or rolled back.
		internal void OnTransactionStateChanging(TransactionAction action)
		{
			TransactionStateChangingEventHandler handler = TransactionStateChanging;
			if (handler != null)
				handler(this, new TransactionStateChangeEventArgs(action));
		}

		internal void OnTransactionStateChanged(TransactionAction action)
		{
			TransactionStateChangedEventHandler handler = TransactionStateChanged;
			if (handler != null)
				handler(this, new TransactionStateChangeEventArgs(action));
		}

		internal void HandleTransactionStateChanging(object sender, TransactionStateChangeEventArgs e)
		{
			OnTransactionStateChanging(e.Action);
		}

		internal void HandleTransactionStateChanged(object sender, TransactionStateChangeEventArgs e)
		{
			OnTransactionStateChanged(e.Action);
		}

		// The name and the owner a designer gives the connection.
		internal string GetName() { return name; }
		internal void SetName(string value) { name = value; }
		internal object GetOwner() { return owner; }
		internal void SetOwner(object value) { owner = value; }

		// The commands on the connection and the readers open on it.
		internal void AddCommand(DbCommand command)
		{
			commands.Add(new WeakReference(command));
		}

		internal void RemoveCommand(DbCommand command)
		{
			commands.RemoveAll(r => !r.IsAlive || ReferenceEquals(r.Target, command));
		}

		internal void AddDataReader(DbDataReader reader)
		{
			readers.Add(new WeakReference(reader));
		}

		internal void RemoveDataReader(DbDataReader reader)
		{
			readers.RemoveAll(r => !r.IsAlive || ReferenceEquals(r.Target, reader));
		}

		protected virtual string GetDataSourceCore() { return null; }
		protected virtual void SetDataSourceCore(string value) { }
		public virtual string GetDatabase() { return null; }
		protected virtual int GetConnectionTimeout() { return 15; }
		public virtual string GetConnectionString() { return ConnectionString; }
		public virtual void SetConnectionString(string value) { ConnectionString = value; }
		protected virtual DbProviderFactory GetProviderFactory() { return null; }
		protected internal virtual bool HasActiveTransaction() { return false; }
	}

	// Opens the provider connections of one kind of proxy connection; with pooling off every open makes a new one.
	internal abstract class ProxyDriver
	{
		private bool pooling = true;

		internal abstract ProviderConnectionBase Open(Devart.Data.ConnectionOptions2 options, ProxyConnection owner);

		// Pooling on or off for the connections opened from now on.
		internal void SetPooling(bool value)
		{
			pooling = value;
		}

		internal bool Pooling { get { return pooling; } }

		// Drops the idle connections kept for the connection's string; none are kept here.
		internal void ClearPool(ProxyConnection connection)
		{
		}
	}
}
