/*
 * Wraps a provider transaction, reporting the ProviderConnection as its connection and forwarding
 * isolation level, commit and rollback to the wrapped transaction.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common.Entity
{
  internal class EntityTransaction : DbTransaction, IDisposable
  {
    private ProviderConnection connection;

    public EntityTransaction(ProviderConnection connection, DbTransaction internalTransaction)
    {
      // Both arguments are checked before either is stored.
      GuardHelper.CheckArgumentNotNull((object) connection, nameof (connection));
      GuardHelper.CheckArgumentNotNull((object) internalTransaction, nameof (internalTransaction));
      this.connection = connection;
      this.InternalTransaction = internalTransaction;
    }

    public override IsolationLevel IsolationLevel
    {
      get
      {
        return this.InternalTransaction.IsolationLevel;
      }
    }

    protected override DbConnection DbConnection
    {
      get
      {
        return (DbConnection) this.connection;
      }
    }

    public override void Commit()
    {
      this.InternalTransaction.Commit();
    }

    public override void Rollback()
    {
      this.InternalTransaction.Rollback();
    }

    /// <summary>
    /// Because the class lists IDisposable again, using blocks reach this method, but calls through
    /// a DbTransaction-typed reference reach the base Dispose and leave both references set.
    /// </summary>
    public new void Dispose()
    {
      base.Dispose();
      this.connection = (ProviderConnection) null;
      this.InternalTransaction = (DbTransaction) null;
    }

    public DbTransaction InternalTransaction { get; private set; }
  }
}
