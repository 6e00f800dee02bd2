// Own code: the transaction of the internal SQLite classes, written from SQLiteConnection (BeginTransaction
// with a lock mode, Commit, Rollback, the active transaction) and SqliteProviderConnection.
using System;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.SQLite
{
	internal class SQLiteTransaction : DbTransaction
	{
		private SQLiteConnection connection;
		private readonly TransactionBehavior behavior;

		public event TransactionStateChangingEventHandler StateChanging;

		public event TransactionStateChangedEventHandler StateChanged;

		// BEGIN DEFERRED takes no lock until the first read or write, IMMEDIATE the write lock at once,
		// EXCLUSIVE every lock.
		internal SQLiteTransaction(SQLiteConnection connection, TransactionBehavior behavior)
		{
			this.connection = connection;
			this.behavior = behavior;
			SQLiteDbCommand command = new SQLiteDbCommand("BEGIN " + behavior.ToString().ToUpperInvariant(), connection);
			try
			{
				command.ExecuteNonQuery();
			}
			finally
			{
				command.Dispose();
			}
			connection.SetActiveTransaction(this);
		}

		protected override DbConnection DbConnection
		{
			get { return connection; }
		}

		internal SQLiteConnection GetConnection()
		{
			return Connection;
		}

		public new SQLiteConnection Connection
		{
			get { return connection; }
		}

		public TransactionBehavior Behavior
		{
			get { return behavior; }
		}

		public override IsolationLevel IsolationLevel
		{
			get { return behavior == TransactionBehavior.Deferred ? IsolationLevel.ReadCommitted : IsolationLevel.Serializable; }
		}

		public override void Commit()
		{
			End(TransactionAction.Commit);
		}

		public override void Rollback()
		{
			End(TransactionAction.Rollback);
		}

		private void End(TransactionAction action)
		{
			if (connection == null)
				throw new InvalidOperationException("This transaction has completed; it is no longer usable.");
			if (StateChanging != null)
				StateChanging(this, new TransactionStateChangeEventArgs(action));
			if (action == TransactionAction.Commit)
				connection.Commit();
			else
			{
				connection.Rollback();
				connection.SetActiveTransaction(null);
			}
			SQLiteConnection ended = connection;
			connection = null;
			if (StateChanged != null)
				StateChanged(ended, new TransactionStateChangeEventArgs(action));
		}

		// A transaction left open when it is disposed is rolled back.
		protected override void Dispose(bool disposing)
		{
			if (disposing && connection != null && connection.GetActiveTransaction() == this && connection.State == ConnectionState.Open)
				Rollback();
			base.Dispose(disposing);
		}
	}
}
