using System;
using System.Data.Common;

namespace Devart.Common
{
    // What the monitor is told a transaction does.
    internal enum bv
    {
        a,
        b,
        c
    }

    // The base of the providers' transactions: the disposed flag, the check that the transaction is still
    // usable and the monitor events around commit and rollback.
    public abstract class TransactionBase : DbTransaction
    {
        internal bool aqp;

        // The connection of the transaction, as the provider keeps it.
        protected new abstract DbConnection Connection { get; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
        }

        internal void d()
        {
            if (aqp)
                throw new InvalidOperationException(MessageResources.a("TransactionCompleted"));
        }

        internal void a(bv action, DbConnection connection)
        {
            var owner = connection as DbConnectionBase;
            if (owner != null && action != bv.a)
                owner.OnTransactionStateChanging(new TransactionStateChangeEventArgs(action == bv.b ? TransactionAction.Commit : TransactionAction.Rollback));
            DbMonitor.OnTrace(MonitorTracePoint.BeforeEvent, action == bv.b ? "Commit" : action == bv.c ? "Rollback" : "Begin", connection);
        }

        internal void b(bv action, DbConnection connection)
        {
            DbMonitor.OnTrace(MonitorTracePoint.AfterEvent, action == bv.b ? "Commit" : action == bv.c ? "Rollback" : "Begin", connection);
        }
    }
}
