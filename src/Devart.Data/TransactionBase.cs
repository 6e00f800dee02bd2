using System;
using System.Data.Common;

namespace Devart.Common
{
    // What the monitor is told a transaction does.
    internal enum TransactionEvent
    {
        Begin,
        Commit,
        Rollback
    }

    // The base of the providers' transactions: the disposed flag, the check that the transaction is still
    // usable and the monitor events around commit and rollback.
    public abstract class TransactionBase : DbTransaction
    {
        internal bool isCompleted;

        // The connection of the transaction, as the provider keeps it.
        protected new abstract DbConnection Connection { get; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
        }

        internal void CheckNotCompleted()
        {
            if (isCompleted)
                throw new InvalidOperationException(MessageResources.GetString("TransactionCompleted"));
        }

        internal void TraceBefore(TransactionEvent action, DbConnection connection)
        {
            var owner = connection as DbConnectionBase;
            if (owner != null && action != TransactionEvent.Begin)
                owner.OnTransactionStateChanging(new TransactionStateChangeEventArgs(action == TransactionEvent.Commit ? TransactionAction.Commit : TransactionAction.Rollback));
            DbMonitor.OnTrace(MonitorTracePoint.BeforeEvent, action == TransactionEvent.Commit ? "Commit" : action == TransactionEvent.Rollback ? "Rollback" : "Begin", connection);
        }

        internal void TraceAfter(TransactionEvent action, DbConnection connection)
        {
            DbMonitor.OnTrace(MonitorTracePoint.AfterEvent, action == TransactionEvent.Commit ? "Commit" : action == TransactionEvent.Rollback ? "Rollback" : "Begin", connection);
        }
    }
}
