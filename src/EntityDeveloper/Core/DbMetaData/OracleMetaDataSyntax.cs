using System;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  // Oracle dictionary queries (ALL_* views) in the column order OracleMetaDataProvider reads.
  // A schema is a user; there is no catalog level, so catalogName is never used. Oracle 12c and
  // later report identity columns.
  internal class OracleMetaDataSyntax : IMetaDataSyntaxProvider
  {
    private readonly Version serverVersion;

    public OracleMetaDataSyntax(Version serverVersion)
    {
      this.serverVersion = serverVersion ?? new Version(0, 0);
    }

    private static string Literal(string value)
    {
      return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
    }

    public string GetAllSchemaDescribeSql(string catalogName)
    {
      return GetSchemaDescribeSql(catalogName, "%");
    }

    // The template is a LIKE pattern.
    public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
    {
      return "SELECT USERNAME FROM ALL_USERS WHERE USERNAME LIKE " + Literal(schemaNameTemplate) + " ORDER BY USERNAME";
    }

    // Name, comment, TABLE or VIEW; dropped tables in the recycle bin are left out.
    public string GetAllTablesDescribeSql(string catalogName, string schemaName)
    {
      return @"SELECT o.OBJECT_NAME, c.COMMENTS, o.OBJECT_TYPE
FROM ALL_OBJECTS o
LEFT JOIN ALL_TAB_COMMENTS c ON c.OWNER = o.OWNER AND c.TABLE_NAME = o.OBJECT_NAME
WHERE o.OWNER = " + Literal(schemaName) + @" AND o.OBJECT_TYPE IN ('TABLE', 'VIEW') AND o.OBJECT_NAME NOT LIKE 'BIN$%'
ORDER BY o.OBJECT_NAME";
    }

    public string GetViewDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT VIEW_NAME, TEXT FROM ALL_VIEWS WHERE OWNER = " + Literal(schemaName) + " ORDER BY VIEW_NAME";
    }

    // Table, column, position, nullable (Y/N), type, length (characters for character types),
    // precision, scale (fraction digits for TIMESTAMP), default, character set form (CHAR_CS or
    // NCHAR_CS), comment, identity (YES/NO).
    private string ColumnsSql(string schemaName, string tableCondition)
    {
      string identity = serverVersion.Major >= 12 ? "c.IDENTITY_COLUMN" : "'NO'";
      return @"SELECT c.TABLE_NAME, c.COLUMN_NAME, c.COLUMN_ID, c.NULLABLE, c.DATA_TYPE,
  CASE WHEN c.CHAR_LENGTH > 0 THEN c.CHAR_LENGTH ELSE c.DATA_LENGTH END,
  c.DATA_PRECISION, c.DATA_SCALE, c.DATA_DEFAULT, c.CHARACTER_SET_NAME, cm.COMMENTS, " + identity + @"
FROM ALL_TAB_COLUMNS c
LEFT JOIN ALL_COL_COMMENTS cm ON cm.OWNER = c.OWNER AND cm.TABLE_NAME = c.TABLE_NAME AND cm.COLUMN_NAME = c.COLUMN_NAME
WHERE c.OWNER = " + Literal(schemaName) + tableCondition + @" AND c.TABLE_NAME NOT LIKE 'BIN$%'
ORDER BY c.TABLE_NAME, c.COLUMN_ID";
    }

    public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
    {
      return ColumnsSql(schemaName, string.Empty);
    }

    public string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return ColumnsSql(schemaName, " AND c.TABLE_NAME = " + Literal(tableName));
    }

    // Constraint, table, column, type (P, U or R), the columns of a key in key order.
    private static string KeysSql(string schemaName, string tableCondition)
    {
      return @"SELECT c.CONSTRAINT_NAME, c.TABLE_NAME, cc.COLUMN_NAME, c.CONSTRAINT_TYPE
FROM ALL_CONSTRAINTS c
JOIN ALL_CONS_COLUMNS cc ON cc.OWNER = c.OWNER AND cc.CONSTRAINT_NAME = c.CONSTRAINT_NAME
WHERE c.OWNER = " + Literal(schemaName) + tableCondition + @" AND c.CONSTRAINT_TYPE IN ('P', 'U', 'R')
ORDER BY c.TABLE_NAME, c.CONSTRAINT_NAME, cc.POSITION";
    }

    public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
    {
      return KeysSql(schemaName, string.Empty);
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return KeysSql(schemaName, " AND c.TABLE_NAME = " + Literal(tableName));
    }

    // Foreign key, the key it references, delete rule; keys into other schemas are left to the
    // cross-schema query.
    private static string ForeignKeysSql(string schemaName, string tableCondition)
    {
      return @"SELECT c.CONSTRAINT_NAME, c.R_CONSTRAINT_NAME, c.DELETE_RULE
FROM ALL_CONSTRAINTS c
WHERE c.OWNER = " + Literal(schemaName) + " AND c.R_OWNER = " + Literal(schemaName) + tableCondition + @" AND c.CONSTRAINT_TYPE = 'R'
ORDER BY c.CONSTRAINT_NAME";
    }

    public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      return ForeignKeysSql(schemaName, string.Empty);
    }

    public string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      return ForeignKeysSql(schemaName, " AND c.TABLE_NAME = " + Literal(tableName));
    }

    // names is a ready list of quoted schema names, "('A','B')". Schema, key, referenced schema,
    // referenced key, table, column, referenced table, referenced column, delete rule; one row a
    // column pair, the rows of a key together and in key order.
    public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
    {
      return @"SELECT c.OWNER, c.CONSTRAINT_NAME, r.OWNER, r.CONSTRAINT_NAME, c.TABLE_NAME, cc.COLUMN_NAME, r.TABLE_NAME, rc.COLUMN_NAME, c.DELETE_RULE
FROM ALL_CONSTRAINTS c
JOIN ALL_CONSTRAINTS r ON r.OWNER = c.R_OWNER AND r.CONSTRAINT_NAME = c.R_CONSTRAINT_NAME
JOIN ALL_CONS_COLUMNS cc ON cc.OWNER = c.OWNER AND cc.CONSTRAINT_NAME = c.CONSTRAINT_NAME
JOIN ALL_CONS_COLUMNS rc ON rc.OWNER = r.OWNER AND rc.CONSTRAINT_NAME = r.CONSTRAINT_NAME AND rc.POSITION = cc.POSITION
WHERE c.CONSTRAINT_TYPE = 'R' AND c.OWNER <> r.OWNER AND (c.OWNER IN " + names + " OR r.OWNER IN " + names + @")
ORDER BY c.OWNER, c.TABLE_NAME, c.CONSTRAINT_NAME, cc.POSITION";
    }

    public string GetPackagesDescribeSql(string catalogName, string schemaName)
    {
      return "SELECT OBJECT_NAME FROM ALL_OBJECTS WHERE OWNER = " + Literal(schemaName) + " AND OBJECT_TYPE = 'PACKAGE' ORDER BY OBJECT_NAME";
    }

    // Standalone routines give (name, NULL, pipelined); packaged ones (package, name, pipelined).
    public string GetRoutinesDescribeSql(string catalogName, string schemaName)
    {
      return @"SELECT OBJECT_NAME, PROCEDURE_NAME, NVL(PIPELINED, 'NO')
FROM ALL_PROCEDURES
WHERE OWNER = " + Literal(schemaName) + @" AND ((OBJECT_TYPE IN ('PROCEDURE', 'FUNCTION') AND PROCEDURE_NAME IS NULL) OR (OBJECT_TYPE = 'PACKAGE' AND PROCEDURE_NAME IS NOT NULL))
ORDER BY OBJECT_NAME, PROCEDURE_NAME";
    }

    // Routine, package, overload, argument, position (0 for a function result), type, direction,
    // length, precision, scale, object type name; top-level arguments only.
    public string GetParametersDescribeSql(string catalogName, string schemaName)
    {
      return @"SELECT OBJECT_NAME, PACKAGE_NAME, OVERLOAD, ARGUMENT_NAME, POSITION, DATA_TYPE, IN_OUT,
  CASE WHEN CHAR_LENGTH > 0 THEN CHAR_LENGTH ELSE DATA_LENGTH END, DATA_PRECISION, DATA_SCALE, TYPE_NAME
FROM ALL_ARGUMENTS
WHERE OWNER = " + Literal(schemaName) + @" AND DATA_LEVEL = 0
ORDER BY PACKAGE_NAME, OBJECT_NAME, OVERLOAD, POSITION";
    }
  }
}
