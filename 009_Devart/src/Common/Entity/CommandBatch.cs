/*
 * Queues entity commands for one controller and sends them as BatchCommand objects. When the queue
 * reaches the configured batch size it is sent at once. Without AsynchronousBatch it is executed
 * on the calling thread. With AsynchronousBatch it is prepared here and run in the background
 * through a delegate. At most one background send is outstanding, and the previous one is awaited
 * before the next starts. Flush awaits that send and then executes whatever is still queued.
 */
namespace Devart.Common.Entity
{
	using System;
	using System.Collections.Generic;

	internal abstract class CommandBatch : IEntityBatch
	{
		private int batchSize;
		private BatchController controller;
		private IAsyncResult pendingResult;
		private CommandBatch.FlushDelegate flushDelegate;

		private CommandBatch()
		{
		}

		protected abstract BatchCommand CreateBatch(DbConnectionBase connection, List<EntityCommand> commands);

		private delegate BatchCommand FlushDelegate(BatchCommand batch);


		public CommandBatch(BatchController controller)
		{
			if (controller == null)
			{
				throw new ArgumentNullException("controller");
			}
			this.controller = controller;
			this.batchSize = ProviderSettings.DmlOptions.BatchUpdates.BatchSize;
		}

		private List<EntityCommand> commands = new List<EntityCommand>();
		public void AddEntry(EntityCommand command)
		{
			commands.Add(command);
			// With BatchSize 3 the third AddEntry sends the batch. A size of zero or less never
			// sends automatically and leaves everything to Flush.
			if (this.batchSize > 0 && commands.Count >= this.batchSize)
			{
				if (!ProviderSettings.DmlOptions.BatchUpdates.AsynchronousBatch)
				{
					this.Flush();
					return;
				}
				BatchCommand batch = this.CreateBatch(this.controller.Connection, this.commands);
				batch.Prepare();
				// The filled list goes to the new batch and a fresh list starts, so commands added
				// while it runs in the background are not added to it.
				commands = new List<EntityCommand>();
				if (this.pendingResult != null)
				{
					this.EndFlush();
				}

				this.BeginFlush(batch);
			}
		}

		void IEntityBatch.AddCommand(EntityCommand command)
		{
			this.AddEntry(command);
		}

		public void Flush()
		{
			if (this.pendingResult != null)
			{
				this.EndFlush();
			}
			if (this.PendingCount == 0)
			{
				return;
			}
			try
			{
				this.CreateBatch(this.controller.Connection, this.commands).Execute();
			}
			finally
			{
				// The list is cleared in finally, so a failed execute drops the queued commands
				// rather than leaving them for the next Flush.
				commands.Clear();
			}
		}

		void IEntityBatch.Flush()
		{
			this.Flush();
		}

		private void BeginFlush(BatchCommand batch)
		{
			if (this.pendingResult != null)
			{
				throw new InvalidOperationException();
			}
			if (this.flushDelegate == null)
			{
				this.flushDelegate = new CommandBatch.FlushDelegate(this.ExecuteBatch);
			}

			this.pendingResult = this.flushDelegate.BeginInvoke(batch, null, null);
		}

		private void EndFlush()
		{
			if (this.pendingResult == null)
			{
				throw new InvalidOperationException();
			}
			try
			{
				// EndInvoke rethrows an exception raised by the background Run, and Complete then
				// runs on the calling thread. pendingResult is reset in finally, so a failure
				// still allows the next send to start.
				this.flushDelegate.EndInvoke(this.pendingResult).Complete();
			}
			finally
			{
				this.pendingResult = null;
			}
		}

		/// <summary>
		/// Waits for a background send whose transaction is being rolled back or closed. Its
		/// commands are undone with the transaction, so an error it raised is not passed on.
		/// </summary>
		public void EndPendingFlush()
		{
			if (this.pendingResult != null)
			{
				try
				{
					this.EndFlush();
				}
				catch (Exception)
				{
				}
			}
		}

		private BatchCommand ExecuteBatch(BatchCommand batch)
		{
			batch.Run();
			return batch;
		}

		public IEntityBatch GetBatchForConnection(DbConnectionBase connection)
		{
			return this.controller.GetEntityBatch(connection);
		}

		public int PendingCount
		{
			get
			{
				return commands.Count;
			}
		}
	}
}
