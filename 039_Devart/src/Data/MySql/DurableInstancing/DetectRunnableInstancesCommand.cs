/*
 * Polls the MySQL store for workflow instances that are ready to run and sets or clears the
 * matching persistence event on the store. MySqlQueryCommandBase asks a stored procedure for
 * workflows this machine can activate. DetectRunnableInstancesCommand calls a procedure that
 * returns the next runnable time and the database's current time. Both signal true when work is
 * found. Otherwise they signal false and reset the instance detection timer on the store lock; the
 * second one also passes how long to wait until the next known runnable time.
 */
using System;
using System.Activities.DurableInstancing;
using System.Data;
using System.Data.Common;
using System.Runtime.DurableInstancing;
using System.Transactions;
using Devart.Common.WorkflowFoundation.DurableInstancing;
using Devart.Data.MySql;

namespace Devart.Data.MySql.DurableInstancing
{
    internal class MySqlQueryCommandBase : MySqlStoreCommand
    {
        /// <summary>
        /// Name of the stored procedure; the machine name is the only argument passed to it.
        /// </summary>
        protected static readonly string GetActivatableWorkflowsProcedure = "GetActivatableWorkflows";

        public MySqlQueryCommandBase(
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
            using (MySqlCommand dbCommand = new MySqlCommand(GetActivatableWorkflowsProcedure, connection))
            {
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.Parameters.Add("p_machineName", SqlWorkflowInstanceStoreConstants.MachineName);

                using (DbDataReader reader = dbCommand.ExecuteReader())
                {
                    // Only the presence of a first row matters; its columns are not read, and in
                    // the no-row case the reader is disposed before the event is cleared.
                    if (reader.Read())
                    {
                        //There is at least one activatable workflow.
                        Store.UpdateEventStatus(true, InstancePersistenceEvent<HasActivatableWorkflowEvent>.Value);
                        return null;
                    }
                }
                //There are no workflows to activate.
                Store.UpdateEventStatus(false, InstancePersistenceEvent<HasActivatableWorkflowEvent>.Value);
             
                // No wait period is passed here, unlike the runnable-instances check below.
                StoreLock.InstanceDetectionTask.ResetTimer(false);

                return null;
            }
        }
    }

    internal sealed class DetectRunnableInstancesCommand : MySqlStoreCommand
    {
        private static readonly string CommandText =
            @"CALL DetectRunnableInstances(:workflowHostType, {0} @o_nextRunnableTime,@o_now);" +
            @"SELECT  @o_nextRunnableTime, @o_now";

        public DetectRunnableInstancesCommand(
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

        void SetParamters(DbCommand dbCommand)
        {
            DbParameter param = dbCommand.CreateParameter();
            param.ParameterName = "workflowHostType";
            param.DbType = DbType.Guid;
            param.Value = Store.WorkflowHostType;

            dbCommand.Parameters.Add(param);

            param = dbCommand.CreateParameter();
            param.ParameterName = "p_surrogateLockOwnerId";
            param.DbType = DbType.Int64;
            param.Value = StoreLock.SurrogateLockOwnerId;

            dbCommand.Parameters.Add(param);
        }

        protected override Exception ExecuteOperation(MySqlConnection connection)
        {
            object nextRunnableTime = null;
            object now = null;

            string query = string.Format(CommandText, " :p_surrogateLockOwnerId,");

            MySqlCommand command = new MySqlCommand(query, connection);

            SetParamters(command);

            using (IDataReader reader = command.ExecuteReader())
            {
                if(reader.Read())
                {
                    nextRunnableTime = reader.GetValue(0);
                    now = reader.GetValue(1);
                }
            }
            TimeSpan? nextDetectionPeriod = null;
            DateTime runnableTime;

            // Both values are kept as objects and parsed only when they arrive as strings; a null,
            // DBNull or non-string value makes TryParse fail, so no period is computed and the
            // timer is reset with null.
            if (DateTime.TryParse(nextRunnableTime as string, out runnableTime))
            {
                DateTime dbTime;
                // If this parse fails, dbTime stays DateTime.MinValue, so any parsed runnable time
                // compares as later.
                DateTime.TryParse(now as string, out dbTime);

                if (runnableTime <= dbTime)
                {
                    //There is at least one activatable workflow.
                    Store.UpdateEventStatus(true, InstancePersistenceEvent<HasRunnableWorkflowEvent>.Value);
                    return null;
                }

                // Example: a next runnable time of 10:05:00 against a database time of 10:00:00
                // gives a five-minute period before the next detection.
                nextDetectionPeriod = runnableTime.Subtract(dbTime);
            }

            //There are no workflows to activate.
            Store.UpdateEventStatus(false, InstancePersistenceEvent<HasRunnableWorkflowEvent>.Value);
            StoreLock.InstanceDetectionTask.ResetTimer(false, nextDetectionPeriod);

            return null;
        }
    }
}
