using System;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  // MySQL 5.0 structure queries on INFORMATION_SCHEMA (mysql.proc for routine arguments), in the
  // column order MySql50MetaDataProvider reads. A database stands for the schema; catalogName
  // is not used.
  internal class MySql50MetaDataSyntax : IMetaDataSyntaxProvider
  {
    // A MySQL literal: backslashes and quotes are escaped.
    protected static string Literal(string value)
    {
      return "'" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
    }

    public string GetAllSchemaDescribeSql(string catalogName)
    {
      return GetSchemaDescribeSql(catalogName, "%");
    }

    // The template is a LIKE pattern.
    public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
    {
      return "SELECT SCHEMA_NAME FROM INFORMATION_SCHEMA.SCHEMATA WHERE SCHEMA_NAME LIKE " + Literal(schemaNameTemplate) + " AND SCHEMA_NAME NOT IN ('information_schema', 'performance_schema') ORDER BY SCHEMA_NAME";
    }

    // Name, type (BASE TABLE or VIEW), comment.
    public string GetAllTablesDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT TABLE_NAME, TABLE_TYPE, IFNULL(TABLE_COMMENT, '') FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = " + Literal(schemaName) + " ORDER BY TABLE_NAME";
    }

    public string GetViewDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT TABLE_NAME, VIEW_DEFINITION FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_SCHEMA = " + Literal(schemaName) + " ORDER BY TABLE_NAME";
    }

    // Table, column, position, nullable (YES/NO), type, length, precision, scale, character
    // set, collation, default, comment, full column type, extra (auto_increment); later versions
    // add columns after these.
    protected virtual string ColumnsList
    {
      get { return "TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, IS_NULLABLE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, CHARACTER_SET_NAME, COLLATION_NAME, COLUMN_DEFAULT, COLUMN_COMMENT, COLUMN_TYPE, EXTRA"; }
    }

    private string ColumnsSql(string schemaName, string tableCondition)
    {
      return "SELECT " + ColumnsList + " FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = " + Literal(schemaName) + tableCondition + " ORDER BY TABLE_NAME, ORDINAL_POSITION";
    }

    public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
    {
      return ColumnsSql(schemaName, string.Empty);
    }

    public string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return ColumnsSql(schemaName, " AND TABLE_NAME = " + Literal(tableName));
    }

    // Constraint, table, column, referenced table, referenced column (both NULL but for foreign
    // keys), the columns of a key in key order.
    private static string KeysSql(string schemaName, string tableCondition)
    {
      return "SELECT CONSTRAINT_NAME, TABLE_NAME, COLUMN_NAME, REFERENCED_TABLE_NAME, REFERENCED_COLUMN_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE TABLE_SCHEMA = " + Literal(schemaName) + tableCondition + " ORDER BY TABLE_NAME, CONSTRAINT_NAME, ORDINAL_POSITION";
    }

    public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
    {
      return KeysSql(schemaName, string.Empty);
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return KeysSql(schemaName, " AND TABLE_NAME = " + Literal(tableName));
    }

    // Constraint, table, type (PRIMARY KEY, UNIQUE, FOREIGN KEY).
    public string GetConstraintsDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT CONSTRAINT_NAME, TABLE_NAME, CONSTRAINT_TYPE FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE TABLE_SCHEMA = " + Literal(schemaName);
    }

    // MySQL 5.0 has no REFERENTIAL_CONSTRAINTS view: its foreign keys come from the key rows.
    public virtual string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public virtual string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
    {
      throw new NotSupportedException();
    }

    public string GetPackagesDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    // Name, type (FUNCTION or PROCEDURE), result type ('' for procedures), comment.
    public string GetRoutinesDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT ROUTINE_NAME, ROUTINE_TYPE, IFNULL(DTD_IDENTIFIER, ''), ROUTINE_COMMENT FROM INFORMATION_SCHEMA.ROUTINES WHERE ROUTINE_SCHEMA = " + Literal(schemaName) + " ORDER BY ROUTINE_NAME";
    }

    // Database, name, result type ('' for procedures), the parameter list text as bytes, type.
    public virtual string GetParametersDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT db, name, CONVERT(returns USING utf8), param_list, type FROM mysql.proc WHERE db = " + Literal(schemaName);
    }
  }
}
