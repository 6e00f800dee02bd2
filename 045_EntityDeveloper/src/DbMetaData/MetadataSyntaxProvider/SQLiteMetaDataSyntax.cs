using System;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  /// <summary>
  /// This class describes SQLite database.
  /// </summary>
  internal class SQLiteMetaDataSyntax : IMetaDataSyntaxProvider
  {
    #region Schema

    private const string SCHEMA_SQL_FORMAT_PART = @"
SELECT 0, '{0}'";
    public const int SCHEMA_NAME_INDEX = 1;

    #endregion

    #region Tables and views

    /// <summary>
    /// {0} is the database name inside [...] quoting, with ] doubled by GetAllTablesDescribeSql.
    /// The ? escape makes the underscore literal, so sqlite_sequence is skipped while a table named
    /// sqliteX is kept.
    /// </summary>
    private const string TABLES_VIEWS_SQL_FORMAT = @"
SELECT 
  name, type
FROM 
  [{0}].sqlite_master
WHERE 
  type in ('table', 'view')
AND 
  name not like 'sqlite?_%' escape '?'";

    public const int TABLE_NAME_TABLEINFO_INDEX = 0;
    public const int TABLE_TYPE_INDEX = 1;

    #endregion

    #region Columns

    private const string GET_COLUMNS_SQL_FORMAT = @"
PRAGMA table_info('{0}')";

    public const int COLUMN_NAME_COLUMNINFO_INDEX = 1;
    public const int COLUMN_IS_NULLABLE_INDEX = 3;
    public const int COLUMN_DATA_TYPE_INDEX = 2;
    public const int COLUMN_DEFAULT_VALUE_INDEX = 4;
    public const int COLUMN_PRIMARY_KEY_INDEX = 5;
    
    #endregion

    #region Foreign keys

    private const string FOREIGN_KEYS_FORMAT =
      @"
PRAGMA foreign_key_list('{0}')";

    public const int ID_FK_INDEX = 0;
    public const int RELATION_TABLE_NAME_FK_INDEX = 2;
    public const int SOURCE_COLUMN_NAME_FK_INDEX = 3;
    public const int RELATION_COLUMN_NAME_FK_INDEX = 4;
    public const int UPDATE_RULE_FK_INDEX = 5;
    public const int DELETE_RULE_FK_INDEX = 6;

    #endregion
    /// <summary>
    /// Value of the type column in the tables query that marks a view.
    /// </summary>
    public const string VIEW_SELECTOR = "view";

    #region IMetaDataSyntaxProvider Members

    public string GetAllSchemaDescribeSql(string catalogName)
    {
      return "PRAGMA database_list";
    }

    /// <summary>
    /// Only "%" lists all databases; any other template is taken as an exact name and returned as a
    /// single literal row.
    /// </summary>
    public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
    {
      if (schemaNameTemplate == "%")
        return GetAllSchemaDescribeSql(catalogName);

      return String.Format(SCHEMA_SQL_FORMAT_PART, EscapeLiteral(schemaNameTemplate));
    }

    public string GetAllTablesDescribeSql(string catalogName, string schemaName)
    {
      return string.Format(TABLES_VIEWS_SQL_FORMAT, schemaName == null ? null : schemaName.Replace("]", "]]"));
    }

    public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return string.Format(GET_COLUMNS_SQL_FORMAT, EscapeLiteral(tableName));
    }

    public string GetViewDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetViewColumnsDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return string.Format(FOREIGN_KEYS_FORMAT, EscapeLiteral(tableName));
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

    private static string EscapeLiteral(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }
  }
}
