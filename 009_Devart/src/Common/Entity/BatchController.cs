/*
 * Collects the DML commands of one connection into a CommandBatch and ties the batch's life to
 * that connection. The first command fixes the connection and subscribes to its StateChange and
 * TransactionStateChanging events, and every later command must use the same connection. A commit
 * unsubscribes and sends the pending commands. A rollback or a close unsubscribes and only awaits
 * any background send. In each case the controller then calls the manager's GetBatch for its
 * connection, which for ConnectionBatchRegistry removes the controller from the registry.
 */
namespace Devart.Common.Entity
{
	using System;
	using System.Data;
	using System.Data.Common;

	internal abstract class BatchController : IEntityManager
	{
		private IEntityManager manager;
		private CommandBatch batch;
		private DbConnectionBase connection;
		private bool subscribed;

		private BatchController()
		{
		}

		protected abstract CommandBatch CreateBatch();


		public BatchController(IEntityManager manager)
		{
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			this.manager = manager;
			// CreateBatch is an override called from this base constructor. It runs before the
			// derived constructor body, so it must not rely on derived fields.
			this.batch = this.CreateBatch();
		}

		public void AddCommand(EntityCommand entityCommand)
		{
			if (entityCommand == null)
			{
				throw new ArgumentNullException("entityCommand");
			}
			// The batch empties again after each automatic background send, so this branch runs
			// again then. SetConnection does nothing when the connection is unchanged.
			if (this.IsEmpty)
			{
				this.SetConnection(entityCommand.Connection);
			}
			else if (this.Connection != entityCommand.Connection)
			{
				throw new ArgumentException("Unexpected batch connection.");
			}

			this.batch.AddEntry(entityCommand);
		}

		protected bool IsEmpty
		{
			get
			{
				return this.batch.PendingCount == 0;
			}
		}

		public DbConnectionBase Connection
		{
			get
			{
				return connection;
			}
		}

		public void SetConnection(DbConnectionBase connection)
		{
			if (this.connection != connection)
			{
				this.connection = connection;
				this.OnConnectionChanged(this.connection);
				this.Subscribe();
			}
		}

		protected virtual void OnConnectionChanged(DbConnectionBase connection)
		{
		}

		private void Subscribe()
		{
			this.subscribed = true;
			((DbConnection)connection).StateChange += new StateChangeEventHandler(this.OnStateChange);
			connection.TransactionStateChanging += new TransactionStateChangingEventHandler(this.OnTransactionStateChanging);
		}

		private void Unsubscribe()
		{
			// The flag makes repeated calls detach the handlers at most once.
			if (this.subscribed)
			{
				this.subscribed = false;
				((DbConnection)connection).StateChange -= new StateChangeEventHandler(this.OnStateChange);
				connection.TransactionStateChanging -= new TransactionStateChangingEventHandler(this.OnTransactionStateChanging);
			}
		}

		private void OnStateChange(object sender, StateChangeEventArgs e)
		{
			if (e.CurrentState == ConnectionState.Closed)
			{
				this.DiscardBatch();
			}
		}

		private void OnTransactionStateChanging(object sender, TransactionStateChangeEventArgs e)
		{
			if (e.Action == TransactionAction.Commit)
			{
				this.CommitBatch();
			}
			if (e.Action == TransactionAction.Rollback)
			{
				this.DiscardBatch();
			}
		}

		private void CommitBatch()
		{
			try
			{
				this.Unsubscribe();
				this.FlushBatch();
			}
			finally
			{
				// This runs in finally, so the controller is detached from its manager even when
				// the send throws. The returned batch is not used.
				this.GetEntityBatch(this.Connection);
			}
		}

		private void DiscardBatch()
		{
			this.Unsubscribe();
			// A send still running in the background is awaited first. Pending commands are not
			// cleared here. Removing the controller from the manager is what drops them.
			this.batch.EndPendingFlush();
			this.GetEntityBatch(this.Connection);
		}

		public void FlushBatch()
		{
			this.batch.Flush();
		}

		void IEntityBatch.Flush()
		{
			this.FlushBatch();
		}

		public IEntityBatch GetEntityBatch(DbConnectionBase connection)
		{
			return this.manager.GetBatch(connection);
		}

		IEntityBatch IEntityManager.GetBatch(DbConnectionBase connection)
		{
			return this.GetEntityBatch(connection);
		}
	}
}
