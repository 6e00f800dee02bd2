using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Represents a transaction to be made in a data source. 
  /// </summary>
  internal partial class ConnectionTransaction : DbTransaction, IDisposable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionTransaction"/> class.
    /// </summary>
    public ConnectionTransaction(ah connection, DbTransaction internalTransaction)
    {
      // Both arguments are checked before either field is assigned, so a rejected argument leaves
      // no partly initialized instance.
      ArgumentCheck.NotNull(connection, "connection");
      ArgumentCheck.NotNull(internalTransaction, "internalTransaction");
      dp = connection;
      InternalTransaction = internalTransaction;
    }

    #region DbTransaction Members

    /// <summary>
    /// Gets the <see cref="System.Data.Common.DbConnection"/> object associated with the transaction.
    /// </summary>
    /// <returns>
    /// The <see cref="System.Data.Common.DbConnection"/> object associated with the transaction. 
    /// </returns>
    protected override DbConnection DbConnection
    {
      // Reports the wrapping connection given to the constructor, not the connection of the inner
      // transaction, so callers see the outer connection as the owner.
      get { return dp; }
    }

    /// <summary>
    /// Gets the <see cref="System.Data.IsolationLevel"/> for this transaction.
    /// </summary>
    /// <returns>
    /// The <see cref="System.Data.IsolationLevel"/> for this transaction.
    /// </returns>
    public override IsolationLevel IsolationLevel
    {
      // Isolation level is read from the inner transaction on each access rather than stored here.
      get { return InternalTransaction.IsolationLevel; }
    }

    /// <summary>
    /// Commits the database transaction.
    /// </summary>
    public override void Commit()
    {
      InternalTransaction.Commit();
    }

    /// <summary>
    /// Rolls back a transaction from a pending state.
    /// </summary>
    public override void Rollback()
    {
      InternalTransaction.Rollback();
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      // The base class is disposed first, then both references are cleared, so Connection,
      // IsolationLevel, Commit and Rollback afterwards work from null fields rather than the
      // former connection or inner transaction.
      base.Dispose();
      dp = null;
      InternalTransaction = null;
    }
    #endregion

    #region Properties

    public DbTransaction InternalTransaction
    {
      get { return dq; }
      private set { dq = value; }
    }

    #endregion
  }
}
