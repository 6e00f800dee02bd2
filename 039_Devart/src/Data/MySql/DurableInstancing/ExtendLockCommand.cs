/*
 * Renews the host's lock on the MySQL store by calling the ExtendLock stored procedure for the
 * current lock owner and turning its return code into a result. SetParameters binds the owner's
 * surrogate id, a timeout in seconds taken from the store's buffered renewal period, and a
 * return-value slot named result. ExecuteOperation runs the call, reads that slot, and passes it
 * with the command name and instance id to StoreUtilities.CheckResult, whose return value becomes
 * the operation's outcome.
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
    internal sealed class ExtendLockCommand : MySqlStoreCommand
    {
        private static readonly string CommandText = @"ExtendLock";

        public ExtendLockCommand(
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

        private void SetParameters(DbCommand cmd)
        {
            // Parameters
            long surrogateLockOwnerId = StoreLock.SurrogateLockOwnerId;
            // The timeout is the period's TotalSeconds, so a 20-second period gives 20.
            double bufferedHostLockSeconds = Store.BufferedHostLockRenewalPeriod.TotalSeconds;

            DbParameter paramSurrogateLockOwnerId = cmd.CreateParameter();
            paramSurrogateLockOwnerId.ParameterName = "p_surrogateLockOwnerId";
            paramSurrogateLockOwnerId.DbType = DbType.Int64;
            paramSurrogateLockOwnerId.Value = surrogateLockOwnerId;
            cmd.Parameters.Add(paramSurrogateLockOwnerId);

            DbParameter paramLockTimeout = cmd.CreateParameter();
            paramLockTimeout.ParameterName = "p_lockTimeout";
            paramLockTimeout.DbType = DbType.Int32;
            paramLockTimeout.Value = bufferedHostLockSeconds;
            cmd.Parameters.Add(paramLockTimeout);

            DbParameter param = cmd.CreateParameter();
            param.ParameterName = "result";
            param.DbType = DbType.Int32;
            param.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(param);    
        }

        protected override Exception ExecuteOperation(MySqlConnection connection)
        {
            int result;
            using (MySqlCommand dbCommand = new MySqlCommand(CommandText, connection))
            {
                SetParameters(dbCommand);
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.ExecuteNonQuery();
                // The slot is read only after ExecuteNonQuery returns; the cast unboxes, so the
                // value must be a boxed Int32.
                result = (int)((DbParameter)dbCommand.Parameters["result"]).Value;
            }

            // When there is no persistence context, Guid.Empty is passed in place of an instance
            // id.
            return StoreUtilities.CheckResult(InstancePersistenceCommand.Name, (CommandResult)result, InstancePersistenceContext == null ? Guid.Empty : InstancePersistenceContext.InstanceView.InstanceId);
        }
    }
}
