using System;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Wire = MySqlConnector;

namespace Devart.Data.MySql
{
    // A connection to a MySQL or MariaDB server; the wire work goes through MySqlConnector.
    public class MySqlConnection : DbConnectionBase
    {
        /// <summary>
        /// At most one transaction per connection. The transaction clears this itself when it is
        /// disposed, committed or rolled back.
        /// </summary>
        private MySqlTransaction transaction;

        public MySqlConnection()
        {
        }

        public MySqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal override ConnectionFactoryBase ConnectionFactory
        {
            get { return MySqlConnectionFactory.Instance; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return MySqlProviderFactory.Instance; }
        }

        public new MySqlTransaction BeginTransaction()
        {
            return BeginTransaction(IsolationLevel.Unspecified);
        }

        public new MySqlTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            CommonUtils.CheckConnectionOpen(this);
            // A second BeginTransaction throws until the first one ends.
            if (transaction != null)
                throw new InvalidOperationException("There is already an open transaction on this connection.");
            transaction = new MySqlTransaction(this, isolationLevel);
            return transaction;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return BeginTransaction(isolationLevel);
        }

        public new MySqlCommand CreateCommand()
        {
            return new MySqlCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        internal void SetTransaction(MySqlTransaction value)
        {
            transaction = value;
        }

        /// <summary>
        /// Runs through MySqlCommand, so the text also passes PrepareCommandText. A CommandTimeout
        /// of 0 means no time limit for COMMIT, ROLLBACK and the SET statements.
        /// </summary>
        internal void Execute(string sql)
        {
            using (MySqlCommand command = new MySqlCommand(sql, this))
            {
                command.CommandTimeout = 0;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The open transaction is disposed, and so rolled back, while the connection can still run
        /// SQL. Its Dispose skips the ROLLBACK once the state is not Open.
        /// </summary>
        protected override void OnClosing()
        {
            if (transaction != null)
                transaction.Dispose();
        }
    }

    internal class MySqlOptions : ConnectionOptions
    {
        internal MySqlOptions(string connectionString) : base(connectionString)
        {
            Builder = new MySqlConnectionStringBuilder(connectionString);
        }

        internal MySqlConnectionStringBuilder Builder { get; private set; }

        // The MySqlConnector connection string for these options.
        internal string ToWire()
        {
            var builder = new Wire.MySqlConnectionStringBuilder();
            builder.Server = Builder.Host;
            builder.Port = (uint)Builder.Port;
            builder.UserID = Builder.UserId;
            builder.Password = Builder.Password;
            builder.Database = Builder.Database;
            builder.ConnectionTimeout = (uint)Builder.ConnectionTimeout;
            builder.DefaultCommandTimeout = (uint)Builder.DefaultCommandTimeout;
            builder.Pooling = Builder.Pooling;
            builder.MinimumPoolSize = (uint)Builder.MinPoolSize;
            builder.MaximumPoolSize = (uint)Builder.MaxPoolSize;
            builder.ConnectionLifeTime = (uint)Builder.ConnectionLifetime;
            builder.PersistSecurityInfo = Builder.PersistSecurityInfo;
            // Lets @var user variables in SQL pass to the server instead of being taken as missing
            // parameters.
            builder.AllowUserVariables = true;
            // Connections do not join an ambient System.Transactions transaction.
            builder.AutoEnlist = false;
            // Transactions are begun with SQL text, not through MySqlConnector, so commands are
            // not matched against a MySqlConnector transaction.
            builder.IgnoreCommandTransaction = true;
            // An explicit Charset wins over Unicode. With neither set, the driver default stays.
            if (Builder.Charset != "")
                builder.CharacterSet = Builder.Charset;
            else if (Builder.Unicode)
                builder.CharacterSet = "utf8mb4";
            // Ssl alone encrypts without checking the server; a CA certificate raises this to
            // VerifyCA. Every other protocol sends no SSL.
            if (Builder.Protocol == MySqlProtocol.Ssl)
            {
                builder.SslMode = Wire.MySqlSslMode.Required;
                if (Builder.SslCACert != "")
                {
                    builder.SslCa = Builder.SslCACert;
                    builder.SslMode = Wire.MySqlSslMode.VerifyCA;
                }
                if (Builder.SslCert != "")
                    builder.SslCert = Builder.SslCert;
                if (Builder.SslKey != "")
                    builder.SslKey = Builder.SslKey;
            }
            else
                builder.SslMode = Wire.MySqlSslMode.None;
            return builder.ConnectionString;
        }
    }

    internal class MySqlPhysicalConnection : ConnectionContext
    {
        private readonly Wire.MySqlConnection connection;

        internal MySqlPhysicalConnection(MySqlOptions options, MySqlConnection owner) : base(options, owner)
        {
            connection = new Wire.MySqlConnection(options.ToWire());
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

    internal class MySqlConnectionFactory : ConnectionFactoryBase
    {
        internal static readonly MySqlConnectionFactory Instance = new MySqlConnectionFactory();
        private static readonly ProviderTracer tracer = new ProviderTracer("MySql");

        protected override ConnectionOptions CreateOptions(string connectionString, ConnectionOptions previous)
        {
            return new MySqlOptions(connectionString);
        }

        protected override ConnectionInfo CreateConnectionInfo(ConnectionOptions connectionOptions)
        {
            MySqlConnectionStringBuilder builder = ((MySqlOptions)connectionOptions).Builder;
            // Only Ssh yields connection info; every other protocol returns null.
            if (builder.Protocol != MySqlProtocol.Ssh)
                return null;
            return new ConnectionInfo(false, builder.SshHost, builder.SshPort, builder.SshUser, builder.SshPassword, false, true);
        }

        public override DbProviderFactory ProviderFactory
        {
            get { return MySqlProviderFactory.Instance; }
        }

        protected override CommandBuilder CreateAdapter(ConnectionContext context)
        {
            return new MySqlCommandBuilder();
        }

        protected override ConnectionContext CreateConnection(ConnectionOptions options, object poolGroup, IConnectionOwner owner)
        {
            // owner is null here when the owner is not a MySqlConnection.
            return new MySqlPhysicalConnection((MySqlOptions)options, owner as MySqlConnection);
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
    public class MySqlTransaction : TransactionBase
    {
        private MySqlConnection connection;
        private readonly IsolationLevel isolationLevel;
        private bool open;

        internal MySqlTransaction(MySqlConnection connection, IsolationLevel isolationLevel)
        {
            this.connection = connection;
            this.isolationLevel = isolationLevel;
            // Plain SET TRANSACTION applies only to the next transaction, so it must run before
            // START TRANSACTION. Snapshot maps to SERIALIZABLE. Unspecified and other levels keep
            // the server's level.
            switch (isolationLevel)
            {
                case IsolationLevel.ReadUncommitted:
                    connection.Execute("SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED");
                    break;
                case IsolationLevel.ReadCommitted:
                    connection.Execute("SET TRANSACTION ISOLATION LEVEL READ COMMITTED");
                    break;
                case IsolationLevel.RepeatableRead:
                    connection.Execute("SET TRANSACTION ISOLATION LEVEL REPEATABLE READ");
                    break;
                case IsolationLevel.Serializable:
                case IsolationLevel.Snapshot:
                    connection.Execute("SET TRANSACTION ISOLATION LEVEL SERIALIZABLE");
                    break;
            }
            connection.Execute("START TRANSACTION");
            // Set only once START TRANSACTION succeeded. If a statement throws, the constructor
            // throws and the connection never records this transaction.
            open = true;
        }

        protected override DbConnection Connection { get { return connection; } }

        public MySqlConnection MySqlConnection { get { return connection; } }

        public override IsolationLevel IsolationLevel { get { return isolationLevel; } }

        public override void Commit()
        {
            End(TransactionEvent.Commit, "COMMIT");
        }

        public override void Rollback()
        {
            End(TransactionEvent.Rollback, "ROLLBACK");
        }

        /// <summary>
        /// open is cleared before Dispose so Dispose does not send a second ROLLBACK. If COMMIT
        /// throws, open stays true and a later Dispose rolls back.
        /// </summary>
        private void End(TransactionEvent action, string sql)
        {
            CheckNotCompleted();
            CommonUtils.CheckConnectionOpen(connection);
            TraceBefore(action, connection);
            connection.Execute(sql);
            TraceAfter(action, connection);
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

        /// <summary>
        /// The name is backtick-quoted when it has characters other than letters, digits, '_' and
        /// '$'. "sp 1" becomes `sp 1`, which also keeps a ':' in it from becoming a parameter.
        /// </summary>
        private void OnSavepoint(string sql, string name)
        {
            CheckNotCompleted();
            CommonUtils.CheckConnectionOpen(connection);
            connection.Execute(sql + MySqlUtils.QuoteIfNeed(name));
        }

        /// <summary>
        /// Runs its body once. Later calls do nothing, and the connection reference is dropped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !isCompleted)
            {
                connection.SetTransaction(null);
                if (open && connection.State == ConnectionState.Open)
                    connection.Execute("ROLLBACK");
                open = false;
                isCompleted = true;
                connection = null;
            }
        }
    }
}
