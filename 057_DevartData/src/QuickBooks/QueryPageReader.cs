/*
 * Reads query results page by page: each LoadNextPage writes the current offset and limit into the
 * command parameters, builds the query text from the plan, fetches the JSON response and exposes
 * the rows under the table's rows token. Offset, limit and the remaining row budget carry over
 * from one page to the next, so pages are requested in order. Column values are looked up through
 * a map from result ordinal to table column, with separate handling for COUNT(*), JSON arrays,
 * nested objects and custom fields. JSON array columns are flattened by running a nested
 * single-row reader over each array element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Data.Common;
using Newtonsoft.Json.Linq;

namespace Devart.Data.QuickBooks
{
    internal class QueryPageReader : PagedResultBase
    {
        private QuickBooksRestClient connection;
        private QuickBooksParameterFormatter request;
        private CommandParameters parameters;
        /// <summary>
        /// Rows still owed to the caller when a limit was given; -1 means no overall limit.
        /// </summary>
        private int differenceOffset;
        private int offset;
        private int limit;
        private Dictionary<int, QuickBooksColumn> sourceColumns = null;
        private bool isCountStar;
        private ProviderSettings table;

        internal QueryPageReader(DmlPlan plan, CommandParameters parameters, ProviderSettings table, QuickBooksRestClient connection, ColumnCollection columns)
            : base(columns, -1)
        {
            this.connection = connection;
            this.request = (QuickBooksParameterFormatter)plan;
            this.parameters = parameters;
            SetTable(table);
            differenceOffset = -1;
            // The incoming offset is zero-based and the service start position is one-based:
            // offset 0 becomes 1, offset 10 becomes 11, and -1 (no offset) becomes 1.
            offset = (int)parameters[":offset"].Value;
            limit = (int)parameters[":limit"].Value;
            if (offset == -1)
                offset = 1;
            else
                offset++;
            // No limit means pages of 1000 rows until a short page arrives. A limit of 2500
            // instead sets the budget to 2500 and the first page to 1000.
            if (limit == -1)
            {
                limit = 1000;
            }
            else
            {
                differenceOffset = limit;

                limit = Math.Min(differenceOffset, 1000);
            }

            // A lone COUNT(*) column needs no column map, since its value comes from the
            // response's totalCount.
            if (columns.Count == 1 && columns[0].IsCountStar)
                isCountStar = true;
            else
            {
                sourceColumns = new Dictionary<int, QuickBooksColumn>(columns.Count);

                for (var i = 0; i < columns.Count; i++)
                    sourceColumns.Add(i, (QuickBooksColumn)table.GetColumn(Columns[i].Name));
            }

            // Reset runs only after the paging state and the column map are in place.
            Reset();
        }


        /// <summary>
        /// This constructor leaves the connection, plan and parameters unset, so it fits only
        /// subclasses that never fetch pages, such as SingleRowPageReader.
        /// </summary>
        internal QueryPageReader(ProviderSettings table, ColumnCollection columns)
            : base(columns, -1)
        {
            SetTable(table);

            if (columns.Count == 1 && columns[0].IsCountStar)
                isCountStar = true;
            else
            {
                sourceColumns = new Dictionary<int, QuickBooksColumn>(columns.Count);

                for (var i = 0; i < columns.Count; i++)
                    sourceColumns.Add(i, (QuickBooksColumn)table.GetColumn(Columns[i].Name));
            }
        }

        protected ProviderSettings GetTable()
        {
            return table;
        }

        private void SetTable(ProviderSettings value)
        {
            table = value;
        }

        protected override void Dispose(bool disposing)
        {
            connection = null;
            sourceColumns = null;
            request = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each call overwrites the shared parameters with this reader's paging state before the
        /// query text is built from them.
        /// </summary>
        protected override bool LoadNextPage()
        {
            JsonObject responseJson = null;
            parameters[":offset"].Value = offset;
            parameters[":limit"].Value = limit;

            responseJson = connection.GetResponseJson((string)request.GetQuery(parameters));

            // reset position
            currentSourceRowNumber = -1;

            // parse response
            currentSource = ExtractItems(responseJson["QueryResponse"]);
            if (currentSource != null)
            {
                // The next start is this page's start plus its page size: startPosition 1 with
                // maxResults 1000 gives 1001. A missing startPosition counts as 1, but maxResults
                // must be present and numeric.
                var startPosition = ((string)((JsonPrimitive)responseJson["QueryResponse"]["startPosition"]));
                var maxResults = ((string)((JsonPrimitive)responseJson["QueryResponse"]["maxResults"]));
                offset = (startPosition != null ? int.Parse(startPosition) : 1) + int.Parse(maxResults);
                currentSourceRowCount = ((JsonToken)currentSource).Count;

                // Tracing a limit of 2500: the budget goes 2500→1500→500→0 while page sizes go
                // 1000, 1000, 500, and hasMoreRows turns false when the budget reaches 0.
                if (differenceOffset != -1)
                {
                    differenceOffset -= currentSourceRowCount;
                    limit = Math.Min(differenceOffset, 1000);
                    hasMoreRows = differenceOffset > 0;
                }
                else
                {
                    // Without a limit, a page shorter than the requested size is taken as the last
                    // page.
                    hasMoreRows = (currentSourceRowCount >= limit);
                }
            }
            else
            {
                // With no rows array, a COUNT(*) query treats the whole QueryResponse object as
                // its one row; any other query ends with zero rows.
                if (isCountStar)
                {
                    currentSource = new JsonArray(responseJson["QueryResponse"]);
                    currentSourceRowCount = 1;
                }
                else
                    currentSourceRowCount = 0;

                hasMoreRows = false;
            }

            return (currentSourceRowCount > 0);
        }

        protected virtual JsonArray ExtractItems(JsonValue responseContainer)
        {
            if (responseContainer != null)
                return (JsonArray)responseContainer[GetTable().GetRowsToken()];
            return null;
        }

        /// <summary>
        /// The checks run in a fixed order: COUNT(*), JSON array, nested object, custom field, then
        /// a plain property. An ApiName of "*" means the value is read under the column's full
        /// name.
        /// </summary>
        protected override JsonValue GetColumnValue(int index)
        {
            if (isCountStar)
                return currentSourceRow["totalCount"];
            if (this.sourceColumns[index].DataType == DataType.Json)
            {
                return JsonValue.Parse(GetJsonValue(this.sourceColumns[index], (JsonArray)currentSourceRow[this.sourceColumns[index].ApiName == "*" ? this.sourceColumns[index].GetFullName() : this.sourceColumns[index].ApiName]));

            }
            if (this.sourceColumns[index].IsComplexType)
            {
                return GetComplexType(this.sourceColumns[index], currentSourceRow);
            }
            if (this.sourceColumns[index].IsCustomField)
            {
                return GetCustomValue(this.sourceColumns[index], (JsonArray)currentSourceRow["CustomField"]);
            }
            if (this.sourceColumns[index].ApiName == "*")
                return currentSourceRow[this.sourceColumns[index].GetFullName()];

            return currentSourceRow[this.sourceColumns[index].ApiName];
        }

        /// <summary>
        /// SingleOrDefault throws if more than one custom field has the same DefinitionId; a
        /// missing field or an empty list gives null.
        /// </summary>
        private JsonValue GetCustomValue(QuickBooksColumn column, JsonArray jCustoms)
        {
            if (jCustoms == null || jCustoms.Count == 0)
                return null;

            var jCustom = jCustoms.SingleOrDefault(c => ((string)c["DefinitionId"]) == column.CustomFieldId) as JsonObject;
            if (jCustom != null)
                return jCustom["StringValue"];

            return null;
        }

        /// <summary>
        /// Walks ParentNodes from the row object; with ParentNodes [A, B] and child C it returns
        /// row[A][B][C], or null as soon as a parent node is missing.
        /// </summary>
        private JsonValue GetComplexType(QuickBooksColumn column, JsonObject jContainer)
        {
            var jToken = (JsonValue)jContainer;
            foreach (var propertyName in column.ParentNodes)
            {
                jToken = jToken[propertyName];
                if (jToken == null)
                    return null;
            }
            return jToken[column.ChildFieldName];
        }

        protected bool IsReferenceColumn(int index)
        {
            return this.sourceColumns[index].DataType == DataType.Json;
        }

        /// <summary>
        /// When ArrayObject is empty or numeric, the raw array text is returned. Otherwise
        /// ArrayObject names a schema table, and each element is read as a row of that table.
        /// </summary>
        private string GetJsonValue(QuickBooksColumn column, JsonArray jArray)
        {
            if (jArray == null || jArray.Count == 0)
                return null;

            int r = 16;
            if (string.IsNullOrEmpty(column.ArrayObject) || int.TryParse(column.ArrayObject, out r))
                return jArray.ToString();

            ProviderSettings complexTable = null;
            if (column.Schema.Tables.Contains(column.ArrayObject))
                complexTable = (ProviderSettings)column.Schema.Tables.Find(column.ArrayObject);
            else
                return null;

            JsonArray jArrayObject = new JsonArray();
            foreach (JsonObject jCustom in jArray)
            {
                var vrs = new SingleRowPageReader(complexTable, jCustom);
                vrs.Read();
                JsonObject jText = new JsonObject();
                bool hasValues = false;
                // Only non-null fields are copied, and an element whose fields are all null is
                // left out of the output array entirely.
                for (var i = 0; i < vrs.FieldCount; i++)
                {
                    if (!vrs.IsDBNull(i))
                    {
                        JsonValue value;
                        // Nested JSON columns arrive as text from GetString, so they are parsed
                        // back into arrays instead of being wrapped as strings.
                        if (!vrs.IsReferenceColumn(i))
                            value = new JsonPrimitive(vrs.GetValue(i));
                        else
                            value = JsonArray.Parse(vrs.GetString(i));
                        jText.Add(vrs.GetName(i), value);
                        hasValues = true;
                    }
                }

                if (hasValues)
                    jArrayObject.Add(jText);
            }
            return jArrayObject.ToString();
        }

        /// <summary>
        /// Wraps one JSON object as the only row, already loaded, with hasMoreRows false and every
        /// column of the table selected.
        /// </summary>
        internal class SingleRowPageReader : QueryPageReader
        {
            internal SingleRowPageReader(ProviderSettings table, JsonObject row)
                : base(table, SqlShimUtils.ToSelectColumns(table.Columns))
            {
                currentSource = new JsonArray { row };
                currentSourceRowCount = 1;
                currentSourceRowNumber = -1;
                hasMoreRows = false;
            }

            /// <summary>
            /// The single row is set up in the constructor, so no request is ever made here.
            /// </summary>
            protected override bool LoadNextPage()
            {
                return true;
            }
        }
    }
}
