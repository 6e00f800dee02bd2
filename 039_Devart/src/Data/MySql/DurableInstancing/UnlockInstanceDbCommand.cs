/*
 * Calls the UnlockInstance stored procedure with values taken from the UnlockInstanceCommand being
 * executed. AddUnlockParameters turns the instance id, surrogate owner id and instance version
 * into three typed parameters. ExecuteOperation adds them before running the procedure and returns
 * null once it completes.
 */
namespace Devart.Data.MySql.DurableInstancing
{
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Runtime.DurableInstancing;
	using System.Transactions;

	using Devart.Common.WorkflowFoundation.DurableInstancing;

	internal sealed class UnlockInstanceDbCommand : MySqlStoreCommand
	{
		private static string UnlockProcedureName = "UnlockInstance";

		public UnlockInstanceDbCommand(InstancePersistenceContext context, InstancePersistenceCommand command, MySqlInstanceStore store, DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state) : base(context, command, store, storeLock, transaction, timeout, callback, state)
        {
		}

		protected void AddUnlockParameters(DbCommand dbCommand)
		{
			// Throws InvalidCastException if the command being executed is not an
			// UnlockInstanceCommand.
			var command = (UnlockInstanceCommand)InstancePersistenceCommand;
			System.Data.Common.DbParameter parameter = dbCommand.CreateParameter();
			// Parameter names must match the procedure's argument names; types are Guid, Int64 and
			// Int64.
			parameter.ParameterName = "p_instanceId";
			parameter.DbType = System.Data.DbType.Guid;
			parameter.Value = command.InstanceId;
			dbCommand.Parameters.Add(parameter);
			parameter = dbCommand.CreateParameter();
			parameter.ParameterName = "p_surrogateLockOwnerId";
			parameter.DbType = System.Data.DbType.Int64;
			parameter.Value = command.SurrogateOwnerId;
			dbCommand.Parameters.Add(parameter);
			parameter = dbCommand.CreateParameter();
			parameter.ParameterName = "p_handleInstanceVersion";
			parameter.DbType = System.Data.DbType.Int64;
			// The command's InstanceVersion is sent as the handle version.
			parameter.Value = command.InstanceVersion;
			dbCommand.Parameters.Add(parameter);
		}

        protected override Exception ExecuteOperation(MySqlConnection connection)
		{
			using (MySqlCommand command = new MySqlCommand(UnlockInstanceDbCommand.UnlockProcedureName, connection))
			{
				((System.Data.Common.DbCommand)command).CommandType = System.Data.CommandType.StoredProcedure;
				// Parameters must be added before ExecuteNonQuery runs the procedure.
				this.AddUnlockParameters((System.Data.Common.DbCommand)command);
				command.ExecuteNonQuery();
				return null;
			}
		}
	}
}
