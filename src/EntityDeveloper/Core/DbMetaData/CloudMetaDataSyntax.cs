using System;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  // Structure queries of the cloud service connectors on the INFORMATION_SCHEMA views they
  // expose, in the column order CloudMetaDataProvider reads. Services have no catalogs, schemas,
  // packages or routines, so those queries are not supported.
  internal class CloudMetaDataSyntax : IMetaDataSyntaxProvider
  {
    private static string Literal(string value)
    {
      return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
    }

    public string GetAllSchemaDescribeSql(string catalogName)
    {
      throw new NotSupportedException();
    }

    public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
    {
      throw new NotSupportedException();
    }

    // Name, type (BASE TABLE or VIEW).
    public string GetAllTablesDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES ORDER BY TABLE_NAME";
    }

    public string GetViewDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    // Table, column, position, nullable, type, length, precision, scale, character set
    // (UNICODE for national text), collation, default, identity, computed, read-only.
    private static string ColumnsSql(string tableCondition)
    {
      return @"SELECT TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, IS_NULLABLE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH,
  NUMERIC_PRECISION, NUMERIC_SCALE, CHARACTER_SET_NAME, COLLATION_NAME, COLUMN_DEFAULT, IS_IDENTITY, IS_COMPUTED, IS_READONLY
FROM INFORMATION_SCHEMA.COLUMNS" + tableCondition + @"
ORDER BY TABLE_NAME, ORDINAL_POSITION";
    }

    public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
    {
      return ColumnsSql(string.Empty);
    }

    public string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return ColumnsSql(" WHERE TABLE_NAME = " + Literal(tableName));
    }

    // Constraint, table, column, type (PRIMARY KEY, UNIQUE, FOREIGN KEY), in key order.
    private static string KeysSql(string tableCondition)
    {
      return @"SELECT k.CONSTRAINT_NAME, k.TABLE_NAME, k.COLUMN_NAME, c.CONSTRAINT_TYPE
FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE k
JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS c ON c.CONSTRAINT_NAME = k.CONSTRAINT_NAME AND c.TABLE_NAME = k.TABLE_NAME" + tableCondition + @"
ORDER BY k.TABLE_NAME, k.CONSTRAINT_NAME, k.ORDINAL_POSITION";
    }

    public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
    {
      return KeysSql(string.Empty);
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return KeysSql(" WHERE k.TABLE_NAME = " + Literal(tableName));
    }

    // Foreign key, the key it references, update rule, delete rule.
    private static string ForeignKeysSql(string tableCondition)
    {
      return "SELECT CONSTRAINT_NAME, UNIQUE_CONSTRAINT_NAME, UPDATE_RULE, DELETE_RULE FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS" + tableCondition;
    }

    public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      return ForeignKeysSql(string.Empty);
    }

    public string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return ForeignKeysSql(" WHERE TABLE_NAME = " + Literal(tableName));
    }

    public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
    {
      throw new NotSupportedException();
    }

    public string GetPackagesDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetRoutinesDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetParametersDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }
  }
}
