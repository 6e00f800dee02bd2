/*
 * Answers GetSchema requests for Salesforce connections by passing the collection name to the
 * metadata provider of the connection's service. It casts the internal connection to
 * SalesforceInternalConnection and matches the name without regard to case. Restrictions are
 * forwarded unchanged to the object-level collections such as tables and keys, while the
 * descriptive collections take none. An empty name returns the list of collections, and an unknown
 * name raises ArgumentException. SalesforceMetaDataCollectionNames supplies constant names for the
 * object-level collections.
 */
using Devart.Common;
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Data.Salesforce
{
    internal class SalesforceMetaDataFactory :
        DbMetaDataFactory
    {
        public SalesforceMetaDataFactory(string assemblyLocation, string assemblyName) : base(null, assemblyLocation, assemblyName) { }

        public override DataTable GetSchema(DbConnection connection, DbConnectionInternal innerConnection, string collectionName, string[] restrictions)
        {
            // The cast throws InvalidCastException unless innerConnection is a
            // SalesforceInternalConnection.
            IService service = ((SalesforceInternalConnection)innerConnection).GetService();

            // No collection name, so return the names of the collections available
            if (string.IsNullOrEmpty(collectionName))
                return service.MetaDataProvider.GetMetaDataCollections();

            // ToLowerInvariant lets "Tables", "TABLES" and "tables" all reach the "tables" case,
            // whatever the current culture.
            switch (collectionName.ToLowerInvariant())
            {
                case "datasourceinformation":
                    // This is the only collection that is handed the public connection rather than
                    // restrictions.
                    return service.MetaDataProvider.GetDataSourceInformation(connection);
                case "datatypes":
                    return service.MetaDataProvider.GetDataTypes();
                case "metadatacollections":
                    return service.MetaDataProvider.GetMetaDataCollections();
                case "reservedwords":
                    return service.MetaDataProvider.GetReservedWords();
                case "restrictions":
                    return service.MetaDataProvider.GetRestrictions();
                case "tables":
                    // Restrictions go through exactly as given, null included; interpreting them
                    // is left to the provider.
                    return service.MetaDataProvider.GetTables(restrictions);
                case "columns":
                    return service.MetaDataProvider.GetColumns(restrictions);
                case "indexes":
                    return service.MetaDataProvider.GetIndexes(restrictions);
                case "indexcolumns":
                    return service.MetaDataProvider.GetIndexColumns(restrictions);
                case "primarykeys":
                    return service.MetaDataProvider.GetPrimaryKeys(restrictions);
                case "primarykeycolumns":
                    return service.MetaDataProvider.GetPrimaryKeyColumns(restrictions);
                case "uniquekeys":
                    return service.MetaDataProvider.GetUniqueKeys(restrictions);
                case "uniquekeycolumns":
                    return service.MetaDataProvider.GetUniqueKeyColumns(restrictions);
                case "foreignkeys":
                    return service.MetaDataProvider.GetForeignKeys(restrictions);
                case "foreignkeycolumns":
                    return service.MetaDataProvider.GetForeignKeyColumns(restrictions);
            }
            // Reached for any non-empty name that matches none of the cases above.
            throw new ArgumentException(MessageResources.GetString("RequestedCollectionNotDefined", (object)collectionName));
        }
    }

    /// <summary>
    /// Pascal-case constants for the object-level collections. Because GetSchema lower-cases its
    /// input, each constant lands on its matching case. The descriptive collections, such as
    /// DataTypes, have no constant here.
    /// </summary>
    public class SalesforceMetaDataCollectionNames
    {
        // Collections
        public const string Tables = "Tables";
        public const string Columns = "Columns";
        public const string Indexes = "Indexes";
        public const string IndexColumns = "IndexColumns";
        public const string PrimaryKeys = "PrimaryKeys";
        public const string PrimaryKeyColumns = "PrimaryKeyColumns";
        public const string UniqueKeys = "UniqueKeys";
        public const string UniqueKeyColumns = "UniqueKeyColumns";
        public const string ForeignKeys = "ForeignKeys";
        public const string ForeignKeyColumns = "ForeignKeyColumns";
    }
}
