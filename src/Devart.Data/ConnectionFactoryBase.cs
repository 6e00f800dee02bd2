using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
    // The owner of a physical connection (a provider's connection object).
    internal interface IConnectionOwner
    {
    }

    // Parsed options of a connection string.
    internal abstract class ConnectionOptions
    {
        protected ConnectionOptions(string connectionString)
        {
            ConnectionString = connectionString ?? "";
        }

        internal string ConnectionString { get; private set; }
    }

    // Where a connection is tunnelled (SSH): secure, host, port, user, password, and how the tunnel is kept.
    internal class ConnectionInfo
    {
        internal ConnectionInfo(bool secure, string host, int port, string user, string password, bool keepAlive, bool ownTunnel)
        {
            Secure = secure;
            Host = host;
            Port = port;
            User = user;
            Password = password;
            KeepAlive = keepAlive;
            OwnTunnel = ownTunnel;
        }

        internal bool Secure { get; private set; }
        internal string Host { get; private set; }
        internal int Port { get; private set; }
        internal string User { get; private set; }
        internal string Password { get; private set; }
        internal bool KeepAlive { get; private set; }
        internal bool OwnTunnel { get; private set; }
    }

    // A physical connection: the wire connection of the served client under a provider's connection.
    internal abstract class ConnectionContext
    {
        protected ConnectionContext(ConnectionOptions options, IConnectionOwner owner)
        {
            Options = options;
            Owner = owner;
        }

        internal ConnectionOptions Options { get; private set; }
        internal IConnectionOwner Owner { get; private set; }
        internal ConnectionInfo Info { get; set; }

        // The wire connection commands run on.
        internal abstract DbConnection Inner { get; }

        internal abstract void Open();

        internal virtual void Close()
        {
            Inner.Close();
        }

        // The owner connection the command builder works for, and whether it quotes identifiers.
        internal DbConnection GetOwnerConnection()
        {
            return Owner as DbConnection;
        }

        internal bool GetQuoteIdentifiers()
        {
            return true;
        }

        // The distributed transaction the connection is enlisted in (none: local transactions only).
        internal System.Transactions.Transaction GetDistributedTransaction()
        {
            return null;
        }
    }

    // Writes what a provider does to the monitor.
    internal class ProviderTracer
    {
        private readonly string name;

        internal ProviderTracer(string name)
        {
            this.name = name;
        }

        internal void Trace(MonitorTracePoint point, string text, object sender)
        {
            DbMonitor.OnTrace(point, name + ": " + text, sender);
        }
    }

    // Opens physical connections for a provider: parses the options and makes the wire connection.
    internal abstract class ConnectionFactoryBase
    {
        protected abstract ConnectionOptions CreateOptions(string connectionString, ConnectionOptions previous);

        protected abstract ConnectionInfo CreateConnectionInfo(ConnectionOptions connectionOptions);

        public abstract DbProviderFactory ProviderFactory { get; }

        protected abstract CommandBuilder CreateAdapter(ConnectionContext context);

        protected abstract ConnectionContext CreateConnection(ConnectionOptions options, object poolGroup, IConnectionOwner owner);

        internal abstract ProviderTracer Tracer { get; }

        protected internal abstract bool IsConnected(ConnectionContext context);

        internal void Dispose(bool disposing)
        {
        }

        internal ConnectionOptions ParseOptions(string connectionString)
        {
            return CreateOptions(connectionString, null);
        }

        // A new open physical connection for owner.
        internal ConnectionContext OpenConnection(ConnectionOptions options, IConnectionOwner owner)
        {
            ConnectionContext context = CreateConnection(options, null, owner);
            context.Info = CreateConnectionInfo(options);
            Tracer.Trace(MonitorTracePoint.BeforeEvent, "Open", owner);
            context.Open();
            Tracer.Trace(MonitorTracePoint.AfterEvent, "Open", owner);
            return context;
        }
    }
}
