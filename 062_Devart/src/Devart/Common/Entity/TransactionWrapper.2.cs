/*
 * Wraps a provider transaction so that callers see a ConnectionWrapper as its connection, while
 * isolation level, commit and rollback are forwarded to the inner transaction.
 */
namespace Devart.Common.Entity
{
	using System;
	using System.Data;
	using System.Data.Common;
	internal partial class TransactionWrapper : DbTransaction, IDisposable
	{
		private ConnectionWrapper connection;

		private DbTransaction internalTransaction;

		public TransactionWrapper(ConnectionWrapper connection, DbTransaction internalTransaction)
		{
			Guard.a(connection, "connection");
			Guard.a(internalTransaction, "internalTransaction");
			this.connection = connection;
			this.InternalTransaction = internalTransaction;
		}

		public override IsolationLevel IsolationLevel => this.InternalTransaction.IsolationLevel;

		/// <summary>
		/// Returns the wrapping connection given at construction, not the inner transaction's own
		/// connection.
		/// </summary>
		protected override DbConnection DbConnection
		{
			get
			{
				return this.connection;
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
		/// Hides the base Dispose and then drops both references, so later Commit, Rollback or
		/// IsolationLevel calls have no inner transaction to reach.
		/// </summary>
		public new void Dispose()
		{
			base.Dispose();
			this.connection = null;
			this.InternalTransaction = null;
		}

		public DbTransaction InternalTransaction
		{
			get
			{
				return this.internalTransaction;
			}
			private set
			{
				this.internalTransaction = value;
			}
		}
	}
}
