/*
 * Wraps an inner DbTransaction, forwarding the isolation level, commit and rollback to it while
 * exposing the stored connection as its DbConnection.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common.Entity
{
	internal class EntityTransaction : DbTransaction, IDisposable
	{
		private alo connection;
		private DbTransaction internalTransaction;

		public EntityTransaction(alo connection, DbTransaction internalTransaction)
		{
			akz.a((object)connection, "connection");
			akz.a((object)internalTransaction, "internalTransaction");
			this.connection = connection;
			InternalTransaction = internalTransaction;
		}
		public override System.Data.IsolationLevel IsolationLevel
		{
			get { return InternalTransaction.IsolationLevel; }
		}
		protected override DbConnection DbConnection
		{
			get { return connection; }
		}
		public override void Commit()
		{
			InternalTransaction.Commit();
		}
		public override void Rollback()
		{
			InternalTransaction.Rollback();
		}
		/// <summary>
		/// Hides the base Dispose, but because the class lists IDisposable again, calls through
		/// IDisposable reach this method, which clears both references after the base disposal.
		/// </summary>
		public new void Dispose()
		{
			base.Dispose();
			connection = null;
			InternalTransaction = null;
		}
		/// <summary>
		/// The setter is private, so the wrapped transaction is set only at construction and
		/// cleared only by Dispose.
		/// </summary>
		public DbTransaction InternalTransaction
		{
			get { return internalTransaction; }
			private set { internalTransaction = value; }
		}
	}
}
