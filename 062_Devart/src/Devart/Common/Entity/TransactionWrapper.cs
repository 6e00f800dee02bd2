/*
 * Presents a provider DbTransaction as if it belonged to a ProviderConnection. Isolation level,
 * commit and rollback go straight to the inner transaction, while DbConnection reports the
 * wrapping connection. Dispose drops both references.
 */
using System.Data.Common;

namespace Devart.Common.Entity
{
  internal partial class TransactionWrapper : DbTransaction, System.IDisposable
  {
		public TransactionWrapper(ProviderConnection connection, DbTransaction internalTransaction)
    {
      ArgumentGuard.a(connection, "connection");
      ArgumentGuard.a(internalTransaction, "internalTransaction");
			br = connection;
			SetInternalTransaction(internalTransaction);
    }

    public override System.Data.IsolationLevel IsolationLevel
    {
      get { return GetInternalTransaction().IsolationLevel; }
    }

    protected override DbConnection DbConnection { get { return br; } }

    public override void Commit()
    {
			GetInternalTransaction().Commit();
    }

    public override void Rollback()
    {
			GetInternalTransaction().Rollback();
    }

    /// <summary>
    /// The class lists IDisposable again, so using blocks and IDisposable calls reach this hiding
    /// method. A call through a DbTransaction reference reaches the base Dispose instead.
    /// </summary>
    public new void Dispose()
    {
      base.Dispose();
			br = null;
			SetInternalTransaction(null);
    }

    public DbTransaction GetInternalTransaction()
    {
      return bs;
    }

    private void SetInternalTransaction(DbTransaction internalTransaction)
    {
      bs = internalTransaction;
    }
  }
}
