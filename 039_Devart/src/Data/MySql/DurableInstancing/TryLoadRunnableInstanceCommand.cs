/*
 * Looks for a runnable workflow instance of the store's host type and, if one is found, loads it
 * through the base operation. ExecuteOperation runs a CALL followed by a SELECT of the procedure's
 * output variables and keeps the returned instance id in a field; BindLoadCommand reads that
 * field. When nothing is found or the base load returns an exception, the runnable-workflow event
 * status is set to false and the detection timer reset.
 */
namespace Devart.Data.MySql.DurableInstancing
{
	using System;
	using System.Activities.DurableInstancing;
	using System.Runtime.DurableInstancing;
	using System.Transactions;

	using Devart.Common.WorkflowFoundation.DurableInstancing;

	internal sealed class TryLoadRunnableInstanceCommand : SqlInstanceOperation
	{
		private Guid instanceId;

		public TryLoadRunnableInstanceCommand(InstancePersistenceContext context, InstancePersistenceCommand command, MySqlInstanceStore store, DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state) : base(context, command, store, storeLock, transaction, timeout, callback, state)
        {

			// An empty host type makes construction throw InstancePersistenceCommandException, so
			// no command is built without one.
			if (Store.WorkflowHostType == Guid.Empty)
			{
				throw new InstancePersistenceCommandException();
			}
		}

		/// <summary>
		/// Colon-prefixed names are the bound parameters added in ExecuteOperation; the @ names are
		/// MySQL session variables receiving the outputs, read back by the SELECT as columns 0 and
		/// 1.
		/// </summary>
		private static readonly string TryLoadCommandText = "CALL TryLoadRunnableInstance(:p_surrogateLockOwnerId, :p_workflowHostType, @p_hasInstance, @p_instanceId); Select @p_hasInstance, @p_instanceId";

        protected override void BindLoadCommand(System.Data.Common.DbCommand dbCommand)
        {
			// Binds the instance id read by ExecuteOperation, so this must run after the procedure call
			// has set it.
			this.BindLoadParameters(dbCommand, StoredProcedureKind.InstanceLock, Guid.Empty, this.instanceId);
		}

        protected override Exception ExecuteOperation(MySqlConnection connection)
		{
			bool hasInstance = false;
			using (MySqlCommand command = new MySqlCommand(TryLoadRunnableInstanceCommand.TryLoadCommandText, connection))
			{
				command.Parameters.Add("p_workflowHostType", Store.WorkflowHostType);
				command.Parameters.Add("p_surrogateLockOwnerId", StoreLock.SurrogateLockOwnerId);

				using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
				{
					// With no row, hasInstance stays false and the load is skipped.
					if (reader.Read())
					{
						hasInstance = reader.GetBoolean(0);
						// If the text does not parse, instanceId becomes Guid.Empty.
						Guid.TryParse(reader.GetString(1), out instanceId);
					}
				}
			}
			// Short-circuit order means the base load runs only when an instance was reported; a
			// missing instance and a failed load lead to the same reset, and null is still
			// returned.
			if (!hasInstance || base.ExecuteOperation(connection) != null)
			{
				Store.UpdateEventStatus(false, InstancePersistenceEvent<HasRunnableWorkflowEvent>.Value);
				if (StoreLock.InstanceDetectionTask != null)
				{
					StoreLock.InstanceDetectionTask.ResetTimer(false);
				}
			}
			return null;
		}
	}
}
