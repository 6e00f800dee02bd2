using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
    public enum TransactionAction
    {
        Commit,
        Rollback,
        Begin
    }

    public class TransactionStateChangeEventArgs : EventArgs
    {
        public TransactionStateChangeEventArgs(TransactionAction action)
        {
            Action = action;
        }

        public TransactionAction Action { get; private set; }
    }

    public delegate void TransactionStateChangingEventHandler(object sender, TransactionStateChangeEventArgs e);

    // The base of the providers' connections: keeps the connection string and state and the physical
    // connection its factory opens.
    public abstract class DbConnectionBase : DbConnection, IConnectionOwner
    {
        private string connectionString = "";
        private ConnectionState state = ConnectionState.Closed;
        private ConnectionContext context;
        private ConnectionOptions options;

        protected DbConnectionBase()
        {
        }

        // A provider connection made by its connection factory (the factory is the ConnectionFactory it gives).
        internal DbConnectionBase(ConnectionFactoryBase factory)
        {
        }

        // A copy of a connection: its connection string.
        protected DbConnectionBase(DbConnectionBase source)
        {
            ConnectionString = source.ConnectionString;
        }

        internal abstract ConnectionFactoryBase ConnectionFactory { get; }

        // The component name of the connection in a designer.
        public string Name
        {
            get { return Site == null ? null : Site.Name; }
        }

        // Raised before a transaction of this connection commits or rolls back.
        public event TransactionStateChangingEventHandler TransactionStateChanging;

        internal void OnTransactionStateChanging(TransactionStateChangeEventArgs e)
        {
            TransactionStateChangingEventHandler handler = TransactionStateChanging;
            if (handler != null)
                handler(this, e);
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                if (state != ConnectionState.Closed)
                    throw new InvalidOperationException(MessageResources.GetString("ConnectionStringChange"));
                options = ConnectionFactory.ParseOptions(value ?? "");
                connectionString = value ?? "";
            }
        }

        internal ConnectionOptions ConnectionOptions
        {
            get { return options ?? (options = ConnectionFactory.ParseOptions(connectionString)); }
        }

        public override ConnectionState State
        {
            get { return state; }
        }

        // The physical connection while open.
        internal ConnectionContext GetPhysicalConnection()
        {
            return context;
        }

        // Whether the open connection is enlisted in a distributed transaction.
        public bool InDistributedTransaction
        {
            get { return context != null && context.GetDistributedTransaction() != null; }
        }

        internal DbConnection InnerConnection
        {
            get
            {
                CommonUtils.CheckConnectionOpen(this);
                return context.Inner;
            }
        }

        public override string Database
        {
            get { return context != null ? context.Inner.Database : ""; }
        }

        public override string DataSource
        {
            get { return DataSourceInternal; }
        }

        // The server a provider names in its DataSource; one that can move to another server sets it.
        protected virtual string DataSourceInternal
        {
            get { return context != null ? context.Inner.DataSource : ""; }
            set { throw new InvalidOperationException("The data source is set through the connection string."); }
        }

        public override int ConnectionTimeout
        {
            get { return ConnectionTimeoutInternal; }
        }

        // The connect timeout a provider reads from its connection string.
        protected virtual int ConnectionTimeoutInternal
        {
            get { return 15; }
        }

        public override string ServerVersion
        {
            get { return InnerConnection.ServerVersion; }
        }

        public override void Open()
        {
            if (state == ConnectionState.Open)
                return;
            context = ConnectionFactory.OpenConnection(ConnectionOptions, this);
            SetState(ConnectionState.Open);
        }

        public override void Close()
        {
            if (state == ConnectionState.Closed)
                return;
            OnClosing();
            ConnectionFactory.Tracer.Trace(MonitorTracePoint.BeforeEvent, "Close", this);
            context.Close();
            context = null;
            SetState(ConnectionState.Closed);
        }

        // Called before the physical connection closes (a provider drops its open transaction here).
        protected virtual void OnClosing()
        {
        }

        public override void ChangeDatabase(string databaseName)
        {
            InnerConnection.ChangeDatabase(databaseName);
        }

        // The state a provider sets itself (a designer that marks its connection open or closed).
        protected ConnectionState ConnectionStateInternal
        {
            get { return state; }
            set { SetState(value); }
        }

        private void SetState(ConnectionState newState)
        {
            ConnectionState old = state;
            state = newState;
            OnStateChange(new StateChangeEventArgs(old, newState));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
