// Own code: the parts of the report filter writer that FilterJsonBuilder leaves out, written from its calls: the
// report's filters and sort columns are gathered from the select's WHERE and ORDER BY and written as the
// reportMetadata of an Analytics API run request.
using Devart.Data.Expressions;
using Newtonsoft.Json.Linq;

namespace Devart.Data.Salesforce
{
	internal static partial class FilterJsonBuilder
	{
		private sealed partial class FilterJsonWriter
		{
			private readonly JArray filters = new JArray();
			private readonly JArray sortColumns = new JArray();
			private readonly JObject json = new JObject();

			internal void Execute(SqlSelect select)
			{
				if (select.Where != null)
					WriteCondition(select.Where);
				if (select.HasOrderBy)
					WriteSortItems(select.OrderBy);
				JObject metadata = new JObject();
				metadata.Add("reportFilters", filters);
				if (!string.IsNullOrEmpty(filterLogic))
					metadata.Add("reportBooleanFilter", new JValue(filterLogic.Trim('(', ')').Length == 0 ? null : filterLogic));
				if (sortColumns.Count > 0)
					metadata.Add("sortBy", sortColumns);
				json.Add("reportMetadata", metadata);
			}
		}
	}

	internal partial class QueryResultReader
	{
		internal FieldInfoCollection GetFieldsInfo()
		{
			return _fieldsInfo;
		}

		// Past the last record of the current page.
		internal bool IsEof()
		{
			return _index < 0 || _index >= _length;
		}
	}
}
