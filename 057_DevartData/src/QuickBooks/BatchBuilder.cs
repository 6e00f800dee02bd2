/*
 * Turns the rows of a row source into QuickBooks batch requests. Each row becomes one
 * BatchItemRequest entry holding a sequential bId, the given operation and the row's JSON under
 * the entity key. Entries are sent through the service in groups of at most 25, and the results of
 * every group are appended to one list in request order.
 */
using System.Collections.Generic;
using System.Text;

namespace Devart.Data.QuickBooks
{
	internal class BatchBuilder
	{
		private IQuickBooksService service;
		private ProviderSettings settings;
		private bool throwOnFault;

		public BatchBuilder(IQuickBooksService service, EntityReferences entity, bool throwOnFault = false)
		{
			this.service = service;
			// The cast through object compiles for any EntityReferences, but it throws
			// InvalidCastException at run time unless the object passed is actually a
			// ProviderSettings.
			this.settings = (ProviderSettings)(object)entity;
			this.throwOnFault = throwOnFault;
		}

		public List<NameFlag> Build(DmlPlan plan, Devart.Data.IRowSource rows, string operation)
		{
			List<NameFlag> result = new List<NameFlag>();

			int i = 0;
			StringBuilder sb = new StringBuilder();

			// The same key names the row JSON member inside each entry and is also passed to
			// QueryRecords, which reads each result's Id from the member with that name.
			string entityName = settings.UseRequestKey ? settings.RequestKey : settings.GetName();

			while (rows.MoveNext())
			{
				if (i > 0)
				{
					sb.Append(",");
				}
				else
				{
					sb.Append("{\"BatchItemRequest\": [");
				}
				// bId restarts at 0 for every batch, so the ids in one request run from 0 to at
				// most 24; after the post-increment, i holds the number of entries written so far.
				sb.Append("{\"bId\":\"" + i++ + "\"");
				sb.Append(string.Format(",\"operation\":\"{0}\"", operation));
				sb.Append(",\"" + entityName + "\":" + plan.GetRowJson((Devart.Data.IRow)rows) + "}");

				if (i >= 25) //The maximum number of batch requests in a batch is 25 in Intuit API
				{
					sb.Append("]}");
					NameFlag[] actions = this.service.QueryRecords(entityName, sb.ToString(), this.throwOnFault, settings.UseMinorVersion);
					result.AddRange(actions);

					sb = new StringBuilder();
					i = 0;
				}
			}
			// Sends a partial last batch: with 60 rows, two full batches of 25 go out inside the
			// loop and the remaining 10 go out here. With no rows nothing is sent and an empty
			// list is returned.
			if (i > 0)
			{
				sb.Append("]}");
				NameFlag[] actions = this.service.QueryRecords(entityName, sb.ToString(), this.throwOnFault, this.settings.UseMinorVersion);
				result.AddRange(actions);
			}

			return result;
		}
	}
}
