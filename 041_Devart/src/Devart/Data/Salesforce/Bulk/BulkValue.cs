/*
 * Holds one bulk row cell and one column description for the bulk writer. BulkValue pairs a value
 * with an IsSet flag, so an unset cell, which the writer leaves out, is kept apart from a set
 * null, which it writes as a nil element.
 */
namespace Devart.Data.Salesforce.Bulk
{
    internal struct BulkValue
    {
        internal object Value;
        /// <summary>
        /// False after Reset or default construction, and only cells with this flag set are
        /// written.
        /// </summary>
        internal bool IsSet;
        internal void Reset()
        {
            this.Value = null;
            this.IsSet = false;
        }
    }
    internal struct BulkColumn
    {
        internal readonly string Name;
        internal readonly SalesforceType DataType;
        internal readonly bool IsReference;
        internal readonly bool IsExternalId;
        internal readonly string ReferencedTable;
        internal readonly string ReferencedColumn;

        internal BulkColumn(string name, SalesforceType type)
        {
            this.Name = name;
            this.DataType = type;
            this.IsReference = false;
            this.IsExternalId = false;
            this.ReferencedTable = null;
            this.ReferencedColumn = null;
        }
        internal BulkColumn(string name, SalesforceType type, string referencedTable, string referencedColumn, bool isExternalId)
        {
            this.Name = name;
            this.DataType = type;
            this.IsReference = true;
            this.IsExternalId = isExternalId;
            this.ReferencedTable = referencedTable;
            this.ReferencedColumn = referencedColumn;
        }
    }
}
