/*
 * Abstract DbConnection that forwards its connection properties and operations to an inner
 * provider connection, so subclasses only supply how that connection is created and how its
 * commands are wrapped. Either constructor sets the inner connection once: the string constructor
 * builds it through CreateInnerConnection and then assigns the connection string, while the other
 * adopts an existing instance. Transactions begun here come back as ConnectionTransaction objects
 * tied to the wrapper.
 */
using System.Data;
using System.Data.Common;

namespace Devart.Common.Entity
{
    internal abstract class DbConnectionWrapper : DbConnection
    {
        private DbConnection innerConnection;

        public DbConnectionWrapper(string connectionString)
        {
            ArgumentGuard.ThrowIfNull(connectionString, "connectionString");
            // CreateInnerConnection is a virtual call made during construction, so a subclass
            // override runs before the subclass constructor body and must not rely on subclass
            // fields.
            SetInnerConnection(CreateInnerConnection());
            GetInnerConnection().ConnectionString = connectionString;
        }

        public DbConnectionWrapper(DbConnection connection)
        {
            ArgumentGuard.ThrowIfNull(connection, "connection");
            SetInnerConnection(connection);
        }

        protected abstract DbConnection CreateInnerConnection();

        protected abstract DbCommandWrapper WrapCommand(DbCommandBase command);

        public override string ConnectionString
        {
            get { return GetInnerConnection().ConnectionString; }
            set { GetInnerConnection().ConnectionString = value; }
        }

        public override string Database
        {
            get { return GetInnerConnection().Database; }
        }

        public override string DataSource
        {
            get { return GetInnerConnection().DataSource; }
        }

        public override string ServerVersion
        {
            get { return GetInnerConnection().ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return GetInnerConnection().State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            GetInnerConnection().ChangeDatabase(databaseName);
        }

        public override void Close()
        {
            GetInnerConnection().Close();
        }

        public override void Open()
        {
            GetInnerConnection().Open();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new ConnectionTransaction(this, GetInnerConnection().BeginTransaction(isolationLevel));
        }

        public override void EnlistTransaction(System.Transactions.Transaction transaction)
        {
            GetInnerConnection().EnlistTransaction(transaction);
        }

        protected override DbCommand CreateDbCommand()
        {
            // The cast requires the inner provider to create DbCommandBase commands; any other
            // command type throws InvalidCastException here.
            DbCommandBase command = (DbCommandBase)GetInnerConnection().CreateCommand();
            return WrapCommand(command);
        }

        public DbConnection GetInnerConnection()
        {
            return innerConnection;
        }

        private void SetInnerConnection(DbConnection connection)
        {
            innerConnection = connection;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The inner connection is disposed too, even one supplied by a caller, so it must not
            // be reused after the wrapper is disposed.
            GetInnerConnection()?.Dispose();
        }
    }
}
