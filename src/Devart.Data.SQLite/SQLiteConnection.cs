using System;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Wire = global::System.Data.SQLite;

namespace Devart.Data.SQLite
{
    // A connection to an SQLite database file; the work goes through System.Data.SQLite over the native library.
    public class SQLiteConnection : DbConnectionBase
    {
        /// <summary>
        /// This holds the single open transaction on the connection. The transaction's Dispose
        /// clears it through SetTransaction(null), and only then can another begin.
        /// </summary>
        private SQLiteTransaction transaction;

        public SQLiteConnection()
        {
        }

        public SQLiteConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal override ConnectionFactoryBase ConnectionFactory
        {
            get { return SQLiteConnectionFactory.Instance; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SQLiteProviderFactory.Instance; }
        }

        public new SQLiteTransaction BeginTransaction()
        {
            return BeginTransaction(IsolationLevel.Unspecified);
        }

        public new SQLiteTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            CommonUtils.CheckConnectionOpen(this);
            // SQLite cannot nest BEGIN. Inner units of work go through savepoints on the open
            // transaction.
            if (transaction != null)
                throw new InvalidOperationException("There is already an open transaction on this connection.");
            transaction = new SQLiteTransaction(this, isolationLevel);
            return transaction;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return BeginTransaction(isolationLevel);
        }

        public new SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        internal void SetTransaction(SQLiteTransaction value)
        {
            transaction = value;
        }

        internal void Execute(string sql)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, this))
            {
                // Zero means no time limit, so BEGIN, COMMIT and ROLLBACK wait for locks rather
                // than time out.
                command.CommandTimeout = 0;
                command.ExecuteNonQuery();
            }
        }

        protected override void OnClosing()
        {
            // Dispose rolls the transaction back only while the connection still reports Open. It
            // also frees the transaction slot.
            if (transaction != null)
                transaction.Dispose();
        }
    }

    internal class SQLiteOptions : ConnectionOptions
    {
        internal SQLiteOptions(string connectionString) : base(connectionString)
        {
            Builder = new SQLiteConnectionStringBuilder(connectionString);
        }

        internal SQLiteConnectionStringBuilder Builder { get; private set; }

        // The System.Data.SQLite connection string for these options.
        internal string ToWire()
        {
            var builder = new Wire.SQLiteConnectionStringBuilder();
            builder.DataSource = Builder.DataSource;
            builder.Version = 3;
            builder.FailIfMissing = Builder.FailIfMissing;
            builder.ReadOnly = Builder.ReadOnly;
            builder.Pooling = Builder.Pooling;
            builder.DefaultTimeout = Builder.DefaultCommandTimeout;
            builder.ForeignKeys = Builder.ForeignKeyConstraints;
            builder.BinaryGUID = Builder.BinaryGUID;
            // The connection is never enlisted in an ambient System.Transactions transaction;
            // transactions come only from BeginTransaction.
            builder.Enlist = false;
            // Zero leaves the library default, and the same rule applies to PageSize below.
            if (Builder.CacheSize != 0)
                builder.CacheSize = Builder.CacheSize;
            if (Builder.PageSize != 0)
                builder.PageSize = Builder.PageSize;
            // The member names are matched by name, ignoring case. A JournalMode or Synchronous
            // name with no counterpart in the System.Data.SQLite enums throws ArgumentException
            // here.
            if (Builder.JournalMode != JournalMode.Default)
                builder.JournalMode = (Wire.SQLiteJournalModeEnum)Enum.Parse(typeof(Wire.SQLiteJournalModeEnum), Builder.JournalMode.ToString(), true);
            builder.SyncMode = (Wire.SynchronizationModes)Enum.Parse(typeof(Wire.SynchronizationModes), Builder.Synchronous.ToString(), true);
            return builder.ConnectionString;
        }
    }

    internal class SQLitePhysicalConnection : ConnectionContext
    {
        private readonly Wire.SQLiteConnection connection;

        internal SQLitePhysicalConnection(SQLiteOptions options, SQLiteConnection owner) : base(options, owner)
        {
            // The native connection is created with the options but is not opened until Open is
            // called.
            connection = new Wire.SQLiteConnection(options.ToWire());
        }

        internal override DbConnection Inner
        {
            get { return connection; }
        }

        internal override void Open()
        {
            connection.Open();
        }
    }

    internal class SQLiteConnectionFactory : ConnectionFactoryBase
    {
        internal static readonly SQLiteConnectionFactory Instance = new SQLiteConnectionFactory();
        private static readonly ProviderTracer tracer = new ProviderTracer("SQLite");

        protected override ConnectionOptions CreateOptions(string connectionString, ConnectionOptions previous)
        {
            return new SQLiteOptions(connectionString);
        }

        protected override ConnectionInfo CreateConnectionInfo(ConnectionOptions connectionOptions)
        {
            return null;
        }

        public override DbProviderFactory ProviderFactory
        {
            get { return SQLiteProviderFactory.Instance; }
        }

        protected override CommandBuilder CreateAdapter(ConnectionContext context)
        {
            return new SQLiteCommandBuilder();
        }

        protected override ConnectionContext CreateConnection(ConnectionOptions options, object poolGroup, IConnectionOwner owner)
        {
            // The owner is null when it is not an SQLiteConnection.
            return new SQLitePhysicalConnection((SQLiteOptions)options, owner as SQLiteConnection);
        }

        internal override ProviderTracer Tracer
        {
            get { return tracer; }
        }

        protected internal override bool IsConnected(ConnectionContext context)
        {
            return context.Inner.State == ConnectionState.Open;
        }
    }

    // A MySQL transaction: START TRANSACTION on the server, with savepoints.
    public class SQLiteTransaction : TransactionBase
    {
        private SQLiteConnection connection;
        private readonly IsolationLevel isolationLevel;
        private bool open;

        internal SQLiteTransaction(SQLiteConnection connection, IsolationLevel isolationLevel)
        {
            this.connection = connection;
            this.isolationLevel = isolationLevel;
            // A serializable transaction takes the write lock at once; the others when they first write.
            connection.Execute(isolationLevel == IsolationLevel.Serializable || isolationLevel == IsolationLevel.RepeatableRead ? "BEGIN IMMEDIATE" : "BEGIN");
            open = true;
        }

        protected override DbConnection Connection { get { return connection; } }

        public SQLiteConnection SQLiteConnection { get { return connection; } }

        public override IsolationLevel IsolationLevel { get { return isolationLevel; } }

        public override void Commit()
        {
            End(TransactionEvent.Commit, "COMMIT");
        }

        public override void Rollback()
        {
            End(TransactionEvent.Rollback, "ROLLBACK");
        }

        private void End(TransactionEvent action, string sql)
        {
            // A committed, rolled back or disposed transaction is completed, and any further call
            // throws.
            CheckNotCompleted();
            CommonUtils.CheckConnectionOpen(connection);
            TraceBefore(action, connection);
            connection.Execute(sql);
            TraceAfter(action, connection);
            // Clearing open first stops Dispose from sending a second ROLLBACK after the COMMIT.
            // Dispose still frees the connection's slot.
            open = false;
            Dispose(true);
        }

        public void Savepoint(string name)
        {
            OnSavepoint("SAVEPOINT ", name);
        }

        public void RollbackToSavepoint(string name)
        {
            OnSavepoint("ROLLBACK TO SAVEPOINT ", name);
        }

        public void ReleaseSavepoint(string name)
        {
            OnSavepoint("RELEASE SAVEPOINT ", name);
        }

        private void OnSavepoint(string sql, string name)
        {
            CheckNotCompleted();
            CommonUtils.CheckConnectionOpen(connection);
            // The savepoint name is quoted only when QuoteIfNeed requires it.
            connection.Execute(sql + SQLiteUtils.QuoteIfNeed(name));
        }

        protected override void Dispose(bool disposing)
        {
            // Only the first disposal acts; isCompleted makes later calls do nothing.
            if (disposing && !isCompleted)
            {
                connection.SetTransaction(null);
                if (open && connection.State == ConnectionState.Open)
                    connection.Execute("ROLLBACK");
                open = false;
                isCompleted = true;
                // After completion, SQLiteConnection returns null.
                connection = null;
            }
        }
    }
}
