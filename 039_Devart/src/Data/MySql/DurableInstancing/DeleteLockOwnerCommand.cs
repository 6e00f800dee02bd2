/*
 * Removes the store's lock owner from the MySQL database by running a stored procedure with the
 * owner's surrogate id. It then frees the current instance handle and marks that owner as lost on
 * the shared store lock. ExecuteOperation is the override through which the base async-result type
 * runs this work on a connection, and it reports no error of its own.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.DurableInstancing;
using System.Transactions;
using Devart.Common.WorkflowFoundation.DurableInstancing;
using Devart.Data.MySql;

namespace Devart.Data.MySql.DurableInstancing
{
    internal sealed class DeleteLockOwnerCommand : LockedStoreAsyncResult
    {
        const string CommandText = "DeleteLockOwner";

        public DeleteLockOwnerCommand(
            InstancePersistenceContext context,
            InstancePersistenceCommand command,
            MySqlInstanceStore parent,
            DbInstanceStoreLock storeLock,
            Transaction transaction,
            TimeSpan timeout,
            AsyncCallback callback,
            object state)
            : base(context, command, parent, storeLock, transaction, timeout, callback, state)
        {
        }
        protected override Exception ExecuteOperation(MySqlConnection connection)
        {
            // The id is read once, so the same value goes to the procedure and to
            // MarkInstanceOwnerLost afterward.
            long surrogateLockOwnerId = StoreLock.SurrogateLockOwnerId;

            using (MySqlCommand dbCommand = new MySqlCommand(CommandText, connection))
            {
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.Parameters.Add("p_surrogateLockOwnerId", surrogateLockOwnerId);
                dbCommand.ExecuteNonQuery();
            }

            Exception error = null;
            // Cleanup runs only after ExecuteNonQuery returns; if the procedure throws, the handle
            // is not freed and the exception leaves this method.
            InstancePersistenceContext.InstanceHandle.Free();
            StoreLock.MarkInstanceOwnerLost(surrogateLockOwnerId, true);
            return error;
        }
    }
}
