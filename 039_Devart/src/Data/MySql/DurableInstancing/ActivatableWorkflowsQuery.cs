/*
 * Queries the store for workflows that can be activated on this machine and hands them to the
 * persistence context as an ActivatableWorkflowsQueryResult. ExecuteOperation calls a stored
 * procedure with the machine name and turns each returned row into a property dictionary. When no
 * row comes back, it sets the store's activatable-workflow event status to false and resets the
 * lock's detection timer.
 */
namespace Devart.Data.MySql.DurableInstancing
{
	using System;
	using System.Activities.DurableInstancing;
	using System.Collections.Generic;
	using System.Data;
	using System.Runtime.DurableInstancing;
	using System.Transactions;
	using System.Xml;
	using System.Xml.Linq;

	using Devart.Common.WorkflowFoundation.DurableInstancing;

	internal sealed class ActivatableWorkflowsQuery : MySqlQueryCommandBase
	{
		public ActivatableWorkflowsQuery(InstancePersistenceContext context, InstancePersistenceCommand command, MySqlInstanceStore store, DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan timeout, AsyncCallback callback, object state) : base(context, command, store, storeLock, transaction, timeout, callback, state)
        {
		}

        protected override System.Exception ExecuteOperation(MySqlConnection connection)
        {
			System.Collections.Generic.List<System.Collections.Generic.IDictionary<System.Xml.Linq.XName, object>> workflows = new System.Collections.Generic.List<System.Collections.Generic.IDictionary<System.Xml.Linq.XName, object>>();
			using (var command = new MySqlCommand(MySqlQueryCommandBase.GetActivatableWorkflowsProcedure, connection))
			{
				((System.Data.Common.DbCommand)command).CommandType = System.Data.CommandType.StoredProcedure;
				// The name must match the procedure's p_machineName argument.
				command.Parameters.Add("p_machineName", SqlWorkflowInstanceStoreConstants.MachineName);
		
				using (System.Data.Common.DbDataReader dbDataReader = command.ExecuteReader())
				{
					// The first Read tells an empty result from a non-empty one; the do-while then
					// handles that already-read row before reading the next.
					if (dbDataReader.Read())
					{
						do
						{
							IDictionary<XName, object> dictionary = new Dictionary<XName, object>();

							// Columns are read by ordinal 0 to 2 as strings, so the procedure's
							// column order must stay site name, application path, service path.
							dictionary.Add(WorkflowServiceNamespace.SiteName, dbDataReader.GetString(0));
							dictionary.Add(WorkflowServiceNamespace.RelativeApplicationPath, dbDataReader.GetString(1));
							dictionary.Add(WorkflowServiceNamespace.RelativeServicePath, dbDataReader.GetString(2));

							workflows.Add(dictionary);
						}
						while (dbDataReader.Read());
					}
					else
					{
						Store.UpdateEventStatus(false, InstancePersistenceEvent<HasActivatableWorkflowEvent>.Value);
						// The detection task may be absent, in which case only the event status is
						// updated.
						if (StoreLock.InstanceDetectionTask != null)
						{
							StoreLock.InstanceDetectionTask.ResetTimer(false);
						}
					}
				}
				// The result is reported even when the list is empty, so the context always
				// receives a collection.
				InstancePersistenceContext.QueriedInstanceStore(new ActivatableWorkflowsQueryResult((IEnumerable<IDictionary<XName, object>>)workflows));
				// Returning null signals that no exception occurred.
				return null;
			}
		}
	}
}
