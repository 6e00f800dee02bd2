/*
 * Type-name constants shared by the enumerator, which pluralizes them into schema collection
 * names, and the resolver, which maps each to an identifier part count. Root is the empty string,
 * so pluralization skips it.
 */
namespace Devart.Data.Salesforce.Vs.DDEX
{
    static class SalesforceDataObjectTypes
    {
        // Fields
        public const string Root = "";
        public const string Table = "Table";
        public const string Column = "Column";
        public const string Index = "Index";
        public const string IndexColumn = "IndexColumn";
        public const string PrimaryKey = "PrimaryKey";
        public const string PrimaryKeyColumn = "PrimaryKeyColumn";
        public const string UniqueKey = "UniqueKey";
        public const string UniqueKeyColumn = "UniqueKeyColumn";
        public const string ForeignKey = "ForeignKey";
        public const string ForeignKeyColumn = "ForeignKeyColumn";
    }
}
