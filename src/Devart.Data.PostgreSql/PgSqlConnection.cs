using System;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.PostgreSql
{
    // A connection to a PostgreSQL server; the wire work goes through Npgsql (PgSqlPhysicalConnection).
    public class PgSqlConnection : DbConnectionBase, IPgSqlConnection
    {
        private PgSqlTransaction transaction;

        public PgSqlConnection()
        {
        }

        public PgSqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal override ConnectionFactoryBase ConnectionFactory
        {
            get { return PgSqlConnectionFactory.instance; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return PgSqlProviderFactory.Instance; }
        }

        public new PgSqlTransaction BeginTransaction()
        {
            return BeginTransaction(IsolationLevel.Unspecified);
        }

        /// <summary>
        /// The connection must be open. The check reads the field set through SetTransaction, so a
        /// second call while a transaction is open throws.
        /// </summary>
        public new PgSqlTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            CommonUtils.CheckConnectionOpen(this);
            if (transaction != null)
                throw new InvalidOperationException("There is already an open transaction on this connection.");
            return new PgSqlTransaction(this, isolationLevel);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return BeginTransaction(isolationLevel);
        }

        public new PgSqlCommand CreateCommand()
        {
            return new PgSqlCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        // The open transaction of this connection (set by PgSqlTransaction once BEGIN has run).
        internal void SetTransaction(PgSqlTransaction value)
        {
            transaction = value;
        }

        // Commits and rolls back the open transaction on the server.
        internal void ExecuteCommit()
        {
            Execute("COMMIT");
        }

        internal void ExecuteRollback()
        {
            // On a connection that is not open no ROLLBACK is sent, so ending a transaction after
            // a close does nothing on the server.
            if (State == ConnectionState.Open)
                Execute("ROLLBACK");
        }

        private void Execute(string sql)
        {
            using (PgSqlCommand command = new PgSqlCommand(sql, this))
            {
                // A timeout of 0 waits without limit, so COMMIT and ROLLBACK are never cut short
                // by the command timeout.
                command.CommandTimeout = 0;
                command.ExecuteNonQuery();
            }
        }

        protected override void OnClosing()
        {
            // The open transaction is disposed while the connection is still usable.
            if (transaction != null)
                transaction.Dispose();
        }
    }
}
