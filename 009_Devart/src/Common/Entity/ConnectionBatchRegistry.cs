/*
 * Keeps one BatchController per connection in a static dictionary shared by every registry
 * instance and subclass, and creates it when a connection's first command arrives. Queued commands
 * get the shared StubDbCommand in place of a real command. Looking a batch up through TakeBatch or
 * GetBatch removes it. A controller that calls GetBatch after a commit or rollback therefore
 * detaches itself, and the next command on that connection starts a new controller.
 */
namespace Devart.Common.Entity
{
	using System.Collections.Generic;

	internal abstract class ConnectionBatchRegistry : IEntityManager
	{
		private static Dictionary<DbConnectionBase, IEntityBatch> batches = new Dictionary<DbConnectionBase, IEntityBatch>();
		private static object syncRoot = new object();

		protected abstract BatchController CreateBatchController();

		protected ConnectionBatchRegistry()
		{
		}

		public DbCommandBase AttachCommand(EntityCommand command)
		{
			((IEntityBatch)this).AddCommand(command);
			return StubDbCommand.Instance;
		}

		void IEntityBatch.AddCommand(EntityCommand command)
		{
			DbConnectionBase connection = command.Connection;
			IEntityBatch batch;
			lock (ConnectionBatchRegistry.syncRoot)
			{
				if (!ConnectionBatchRegistry.batches.ContainsKey(connection))
				{
					batch = this.CreateBatchController();
					ConnectionBatchRegistry.batches.Add(connection, batch);
				}
				else
				{
					batch = ConnectionBatchRegistry.batches[connection];
				}
			}
			// Only the lookup is locked. Adding the command to the controller happens outside the
			// lock.
			batch.AddCommand(command);
		}

		public void ReleaseConnection(DbConnectionBase connection)
		{
			IEntityBatch batch = this.TakeBatch(connection);
			if (batch == null)
			{
				return;
			}
			batch.Flush();
		}

		void IEntityBatch.Flush()
		{
		}

		public IEntityBatch TakeBatch(DbConnectionBase connection)
		{
			IEntityBatch batch;
			lock (ConnectionBatchRegistry.syncRoot)
			{
				if (ConnectionBatchRegistry.batches.TryGetValue(connection, out batch))
				{
					ConnectionBatchRegistry.batches.Remove(connection);
				}
			}
			return batch;
		}

		IEntityBatch IEntityManager.GetBatch(DbConnectionBase connection)
		{
			return this.TakeBatch(connection);
		}
	}
}
