/*
 * Calls the RecoverInstanceLocks stored procedure on the given connection as one store command,
 * passing no parameters and reading no result.
 */
namespace Devart.Data.MySql.DurableInstancing
{
	using System;
	using System.Data.Common;
	using System.Runtime.DurableInstancing;
	using System.Transactions;
	using Devart.Common.WorkflowFoundation.DurableInstancing;

	internal sealed class RecoverInstanceLocksCommand : MySqlStoreCommand
	{
		private static readonly string RecoverProcedureName = "RecoverInstanceLocks";

		public RecoverInstanceLocksCommand(InstancePersistenceContext context, InstancePersistenceCommand command, MySqlInstanceStore store, DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state) : base(context, command, store, storeLock, transaction, timeout, callback, state)
        {
		}

        /// <summary>
        /// Returns null once ExecuteNonQuery completes; an exception thrown by the call propagates
        /// instead of being returned.
        /// </summary>
        protected override Exception ExecuteOperation(MySqlConnection connection)
        {
			using (MySqlCommand command = new MySqlCommand(RecoverInstanceLocksCommand.RecoverProcedureName, connection))
			{
				command.CommandType = System.Data.CommandType.StoredProcedure;
				command.ExecuteNonQuery();
				return null;
			}
        }
	}
}
