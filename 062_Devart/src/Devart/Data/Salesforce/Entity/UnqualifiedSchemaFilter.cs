/*
 * Schema filter producing table conditions only: clearing useSchemaPrefix makes BuildFilterClause
 * skip the schema test, so BuildTableFilter passes an empty schema column.
 */
using Devart.Common.Entity;

namespace Devart.Data.Salesforce.Entity
{
    internal class UnqualifiedSchemaFilter : SchemaFilterBase
    {
        public UnqualifiedSchemaFilter()
        {
            useSchemaPrefix = false;
        }

        internal override string GetSchemaValue()
        {
            return "";
        }

        public string BuildTableFilter(string tableColumn)
        {
            return BuildFilterClause(string.Empty, tableColumn);
        }
    }
}
