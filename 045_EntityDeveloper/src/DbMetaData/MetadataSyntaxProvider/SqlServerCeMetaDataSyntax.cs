/*
 * Produces the SQL text that reads table, column, key-usage and foreign-key metadata from the
 * INFORMATION_SCHEMA views, for a metadata provider to run. Each describe method fills one
 * template with string.Format. The public index constants give the ordinal of every field in the
 * matching result set, so a reader can fetch fields by these numbers. Only the one-table column
 * template has a placeholder ({2}); the others have none, so the catalog and schema arguments
 * never change their text. Requests for schemas, views, per-table keys, per-table foreign keys,
 * packages, routines, parameters and cross-schema relations throw NotSupportedException.
 */
using System;
using System.Data.SqlClient;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  class SqlServerCeMetaDataSyntax:IMetaDataSyntaxProvider
  {
    #region TableSchemaSelectSQLGenerator
    #region Tables
    private const string TABLES_VIEWS_SQL_FORMAT = @"
SELECT
  TABLE_NAME, TABLE_TYPE 
FROM
  INFORMATION_SCHEMA.TABLES";
    public const int TABLE_NAME_TABLEINFO_INDEX = 0;
    public const int TABLE_TYPE_INDEX = 1;
    #endregion Tables

    #region Columns
    /// <summary>
    /// The CASE turns AUTOINC_INCREMENT into a 'YES' or 'NO' text in the IsIdentity field at
    /// ordinal 11, so a column with an auto-increment step reads as 'YES'.
    /// </summary>
    private const string GET_COLUMNS_SQL_FORMAT = @"SELECT
TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, IS_NULLABLE, DATA_TYPE, 
CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, CHARACTER_SET_NAME, COLLATION_CATALOG, 
COLUMN_DEFAULT,
CASE WHEN AUTOINC_INCREMENT IS NULL THEN 'NO' ELSE 'YES' END AS IsIdentity
FROM
  INFORMATION_SCHEMA.COLUMNS";
    private const string GET_ONE_TABLE_COLUMNS_SQL_FORMAT = @"SELECT
TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, IS_NULLABLE, DATA_TYPE, 
CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, CHARACTER_SET_NAME, COLLATION_CATALOG, 
COLUMN_DEFAULT,
CASE WHEN AUTOINC_INCREMENT IS NULL THEN 'NO' ELSE 'YES' END AS IsIdentity
FROM
  INFORMATION_SCHEMA.COLUMNS
WHERE
  TABLE_NAME = N'{2}'";
    /// <summary>
    /// These ordinals must stay in step with the SELECT list order, which both column templates
    /// share.
    /// </summary>
    public const int TABLE_NAME_COLUMNSINFO_INDEX = 0;
    public const int COLUMN_NAME_COLUMNINFO_INDEX = 1;
    public const int COLUMN_ORDINAL_POSITION_INDEX = 2;
    public const int COLUMN_IS_NULLABLE_INDEX = 3;
    public const int COLUMN_DATA_TYPE_INDEX = 4;
    public const int COLUMN_LENGTH_INDEX = 5;
    public const int COLUMN_PRECISION_INDEX = 6;
    public const int COLUMN_SCALE_INDEX = 7;
    public const int COLUMN_CHARACTER_SET_INDEX = 8;
    public const int COLUMN_COLLATION_INDEX = 9;
    public const int COLUMN_DEFAULT_INDEX = 10;
    public const int COLUMN_IDENTITY_INDEX = 11;
    #endregion Columns

    #region ColumnUsageSqlText
    /// <summary>
    /// The left join yields one row per key column of each constraint; a constraint with no
    /// KEY_COLUMN_USAGE row comes back once, with null name and column fields.
    /// </summary>
    private const string COLUMNS_KEYS_SQL_FORMAT = @"SELECT 
  kcu.CONSTRAINT_NAME, kcu.TABLE_NAME, kcu.COLUMN_NAME, tc.CONSTRAINT_TYPE 
FROM 
  INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc
left join 
  INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu
on
  tc.CONSTRAINT_NAME=kcu.CONSTRAINT_NAME";
    public const int CONSTRAINT_NAME_INDEX = 0;
    public const int TABLE_NAME_KEYINFO_INDEX = 1;
    public const int COLUMN_NAME_KEYINFO_INDEX = 2;
    public const int CONSTRAINT_TYPE_INDEX = 3;
    #endregion ColumnUsageSqlText

    #region ForeignKeys
    private const string FOREIGN_KEYS_FORMAT = @"
SELECT
  CONSTRAINT_NAME, UNIQUE_CONSTRAINT_NAME, UPDATE_RULE, DELETE_RULE
FROM
  INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS";
    public const int CONSTRAINT_NAME_FK_INDEX = 0;
    /// <summary>
    /// Ordinal of UNIQUE_CONSTRAINT_NAME, the name of the key constraint that the foreign key
    /// refers to.
    /// </summary>
    public const int RELATION_CONSTRAIN_NAME_FK_INDEX = 1;
    public const int UPDATE_RULE_FK_INDEX = 2;
    public const int DELETE_RULE_FK_INDEX = 3;
    #endregion ForeignKeys
    #endregion TableSchemaSelectSQLGenerator

    #region Constants
    public const string PRIMARY_KEY_TEXT = "PRIMARY KEY";
    public const string UNIQUE = "UNIQUE";
    public const string UNICODE = "UNICODE";

    public const string VIEW_SELECTOR = "VIEW";
    #endregion Constants

    #region IMetaDataSyntaxProvider Members

    public string GetAllSchemaDescribeSql(string catalogName)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Delegates to GetAllSchemaDescribeSql, so it throws NotSupportedException as well; the
    /// template argument is never used.
    /// </summary>
    public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
    {
      return GetAllSchemaDescribeSql(catalogName);
    }

    public string GetAllTablesDescribeSql(string catalogName, string schemaName)
    {
      return string.Format(TABLES_VIEWS_SQL_FORMAT, catalogName, schemaName);
    }

    public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
    {
      return string.Format(GET_COLUMNS_SQL_FORMAT, catalogName, schemaName);
    }

    public string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName)
    {
      // Doubling single quotes keeps the name inside the N'...' literal, so a'b becomes a''b; a
      // null name formats as empty text, giving TABLE_NAME = N''.
      string escapedTableName = tableName == null ? null : tableName.Replace("'", "''");
      return string.Format(GET_ONE_TABLE_COLUMNS_SQL_FORMAT, catalogName, schemaName, escapedTableName);
    }

    public string GetViewDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetViewColumnsDescribeSql(string catalogName, string schemaName)
    {
      // Returns exactly the same query text as GetAllTableColumnsDescribeSql.
      return string.Format(GET_COLUMNS_SQL_FORMAT, catalogName, schemaName);
    }

    public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
    {
      return string.Format(COLUMNS_KEYS_SQL_FORMAT, catalogName, schemaName);
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      return string.Format(FOREIGN_KEYS_FORMAT, catalogName, schemaName);
    }

    public string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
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

    public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
    {
      throw new NotSupportedException();
    }

    #endregion
  }
}
