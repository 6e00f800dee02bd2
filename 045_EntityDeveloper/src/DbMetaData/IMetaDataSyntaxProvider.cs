/*
 * Declares the metadata queries for a server as SQL text, not results: schemas, tables, views,
 * columns, keys, foreign keys, packages, routines and parameters, each scoped by catalog and
 * usually by schema. The All forms cover a whole schema, and the one-table forms narrow to a
 * single table.
 */
using System.Data.Common;

namespace EntityDeveloper.DbMetaData
{
	public interface IMetaDataSyntaxProvider
	{
		string GetAllSchemaDescribeSql(string catalogName);
		string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate);
		string GetAllTablesDescribeSql(string catalogName, string schemaName);
		string GetViewDescribeSql(string catalogName, string schemaName);
		string GetAllTableColumnsDescribeSql(string catalogName, string schemaName);
		string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName);
		string GetColumnsKeysDescribeSql(string catalogName, string schemaName);
		string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName);
		string GetAllForeignKeysDescribeSql(string catalogName, string schemaName);
		/// <summary>
		/// Unlike its neighbours, this takes one names string in place of a schema name.
		/// </summary>
		string GetCrossSchemaRelationDescribeSql(string catalogName, string names);
		string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName);
		string GetPackagesDescribeSql(string catalogName, string schemaName);
		string GetRoutinesDescribeSql(string catalogName, string schemaName);
		string GetParametersDescribeSql(string catalogName, string schemaName);
	}
}
