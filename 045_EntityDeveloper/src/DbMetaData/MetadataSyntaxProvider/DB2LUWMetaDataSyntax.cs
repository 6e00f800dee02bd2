/*
 * Builds the SQL that reads DB2 LUW metadata from the SYSCAT catalog views: schemas, tables and
 * views, columns, key columns, foreign keys, cross-schema references, routines and routine
 * parameters. Each method returns SQL text with the schema name written in as a quoted literal
 * through EscapeLiteral. The cross-schema query is the exception and takes a ready-made IN list.
 * The public index constants give the position of each column in the result of the matching query,
 * so readers can fetch fields by ordinal. A column added to or moved in a SELECT must be matched
 * in these constants.
 */
using System;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  internal class DB2LUWMetaDataSyntax : IMetaDataSyntaxProvider
  {    
    
    /// <summary>
    /// Constraint type codes as they come back in SYSCAT.TABCONST.TYPE; the keys query filters on
    /// these same three letters.
    /// </summary>
    public const string PRIMARY_KEY_TEXT = "P";
    public const string FOREIGN_KEY_TEXT = "F";
    public const string UNIQUE = "U";

    public const int SCHEMA_NAME_INDEX = 0;

    public const int TABLE_NAME_TABLES_INDEX = 0;
    public const int TABLE_TYPE_TABLES_INDEX = 1;
    public const int TABLE_COMMENT_TABLES_INDEX = 2;

    /// <summary>
    /// Positions in GetAllTableColumnsDescribeSql. Nullable, IDENTITY and COMPUTED arrive as 1 or
    /// 0, and Precision is -1 for types that have none.
    /// </summary>
    public const int TABLE_NAME_COLUMNSINFO_INDEX = 0;
    public const int COLUMN_NAME_COLUMNINFO_INDEX = 1;
    public const int COLUMN_ORDINAL_POSITION_INDEX = 2;
    public const int COLUMN_IS_NULLABLE_INDEX = 3;
    public const int COLUMN_DATA_TYPE_INDEX = 4;
    public const int COLUMN_LENGTH_INDEX = 5;
    public const int COLUMN_PRECISION_INDEX = 6;
    public const int COLUMN_SCALE_INDEX = 7;
    public const int COLUMN_DEFAULT_INDEX = 8;
    public const int COLUMN_COMMENT_INDEX = 9;
    public const int COLUMN_IS_IDENTITY_INDEX = 10;
    public const int COLUMN_COMPUTED_INDEX = 11;
    
    public const int CONSTRAINT_NAME_INDEX = 0;
    public const int TABLE_NAME_KEYINFO_INDEX = 1;
    public const int COLUMN_NAME_KEYINFO_INDEX = 2;
    public const int CONSTRAINT_TYPE_INDEX = 3;
    
    public const int CONSTRAINT_NAME_FK_INDEX = 0;
    public const int TABLE_NAME_FK_INDEX = 1;   
    public const int RELATION_CONSTRAIN_NAME_FK_INDEX = 2;
    public const int RELATION_TABLE_NAME_FK_INDEX = 3;
    public const int RELATION_CONSTRAINT_TYPE_FK_INDEX = 4;  
    public const int UPDATE_RULE_FK_INDEX = 5;
    public const int DELETE_RULE_FK_INDEX = 6;

    /// <summary>
    /// Positions in GetCrossSchemaRelationDescribeSql, where each row carries both schemas because
    /// the referenced table lies outside the referencing one.
    /// </summary>
    public const int CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX = 0;
    public const int CONSTRAINT_NAME_CROSS_SCHEMA_INDEX = 1;
    public const int TABLE_NAME_CROSS_SCHEMA_INDEX = 2;
    public const int COLUMN_NAME_CROSS_SCHEMA_INDEX = 3;
    public const int RELATION_CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX = 4;
    public const int RELATION_CONSTRAINT_NAME_CROSS_SCHEMA_INDEX = 5;
    public const int RELATION_TABLE_NAME_CROSS_SCHEMA_INDEX = 6;
    public const int RELATION_COLUMN_NAME_CROSS_SCHEMA_INDEX = 7;
    public const int UPDATE_RULE_CROSS_SCHEMA_INDEX = 8;
    public const int DELETE_RULE_CROSS_SCHEMA_INDEX = 9;
    
    public const int ROUTINE_NAME_ROUTINES_INDEX = 0;
    public const int ROUTINE_SPECIFICNAME_ROUTINES_INDEX =1;
    public const int ROUTINE_ROUTINEID_ROUTINES_INDEX = 2;
    public const int ROUTINE_FUNCTIONTYPE_ROUTINES_INDEX = 3;
    public const int ROUTINE_RETURN_TYPE_ROUTINES_INDEX = 4;
    public const int ROUTINE_RESULTSETS_ROUTINES_INDEX = 5;
    public const int ROUTINE_COMMENT_ROUTINES_INDEX = 6;

    /// <summary>
    /// Positions in GetParametersDescribeSql; ROWTYPE is selected twice, so index 4 and index 9
    /// read the same value.
    /// </summary>
    public const int PARAMETERS_ROUTINE_NAME_INDEX = 0;
    public const int PARAMETERS_ROUTINE_SPECIFICNAME_INDEX = 1;
    public const int PARAMETERS_PARAMETER_NAME_INDEX = 2;
    public const int PARAMETERS_PARAMETER_ORDINAL_INDEX = 3;
    public const int PARAMETERS_PARAMETER_DIRECTION_INDEX = 4;
    public const int PARAMETERS_PARAMETER_TYPE_INDEX = 5;
    public const int PARAMETERS_PARAMETER_LENGTH_INDEX = 6;
    public const int PARAMETERS_PARAMETER_PRECISION_INDEX = 7;
    public const int PARAMETERS_PARAMETER_SCALE_INDEX = 8;
    public const int PARAMETERS_PARAMETER_ROWTYPE_INDEX = 9;

    private System.Version serverVersion;

    public DB2LUWMetaDataSyntax(System.Version serverVersion)
    {
      this.serverVersion = serverVersion;
    }

    /// <summary>
    /// Doubles single quotes so a value stays inside the quoted literal it is formatted into, e.g.
    /// it's becomes it''s. A null passes through, and string.Format writes it as an empty literal.
    /// </summary>
    private static string EscapeLiteral(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    public string GetAllSchemaDescribeSql(string catalogName)
    {      
      // % is the LIKE wildcard, so every user-defined schema outside the excluded system list
      // matches.
      return GetSchemaDescribeSql(catalogName, "%");
    }

    public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
    {      
      // The template is used as a LIKE pattern, so % and _ in it act as wildcards; only quotes are
      // escaped.
      return string.Format(@"SELECT SCHEMANAME FROM SYSCAT.SCHEMATA        
        WHERE
          DEFINERTYPE = 'U' AND SCHEMANAME NOT IN ('SYSCAT', 'SYSFUN', 'SYSPROC', 'SYSPUBLIC', 'SYSIBM', 'SYSIBMADM', 'SYSSTAT', 'SYSTOOLS', 'SQLJ')
          AND 
          SCHEMANAME LIKE '{0}'", EscapeLiteral(schemaNameTemplate));
    }

    public string GetAllTablesDescribeSql(string catalogName, string schemaName)
    {
      // TYPE 'T' and 'V' keep tables and views, and the returned TYPE column lets the reader tell
      // them apart.
      return string.Format(@"SELECT
            TABNAME,
            TYPE,
            REMARKS as Comment
          FROM SYSCAT.TABLES
          WHERE (TYPE = 'T' OR TYPE = 'V') AND TABSCHEMA = '{0}'", EscapeLiteral(schemaName));
    }

    public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
    {
      // Precision is taken from Length for NUMERIC, DECIMAL, FLOAT and TIMESTAMP, e.g.
      // DECIMAL(10,2) has Length 10 and so Precision 10. A DECFLOAT of Length 8 is DECFLOAT(16),
      // any other Length gives 34, and every other type gets -1. Rows of all tables in the schema
      // are sorted by column number only, so tables interleave and the reader has to group them by
      // TABNAME.
      return string.Format(@"SELECT
TABNAME,
COLNAME,
COLNO as Position,
CASE WHEN NULLS = 'Y' THEN 1 ELSE 0 END as Nullable,
TYPENAME,
Length,
CASE WHEN TYPENAME = 'NUMERIC' OR TYPENAME = 'DECIMAL' OR TYPENAME = 'FLOAT' OR TYPENAME = 'TIMESTAMP'
     THEN Length
ELSE 
	CASE WHEN TYPENAME = 'DECFLOAT'
    THEN
	     CASE WHEN Length = 8
         THEN 16
         ELSE 34 
	     END
    ELSE -1 
	END
END as Precision,
Scale,
DEFAULT,
REMARKS as Commment, 
CASE WHEN IDENTITY = 'Y' THEN 1 ELSE 0 END as IDENTITY,
CASE WHEN GENERATED  = 'A' THEN 1 ELSE 0 END as COMPUTED
FROM  SYSCAT.COLUMNS WHERE HIDDEN  <> 'S' AND TABSCHEMA = '{0}'
ORDER BY Position", EscapeLiteral(schemaName));
    }

    /// <summary>
    /// Throws. Only schema-wide queries are built for DB2, and the per-table, view and package
    /// variants all fail this way.
    /// </summary>
    public string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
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
      // Joins on schema, table and constraint name because constraint names are unique only within a
      // table. One row per key column, ordered by ColSeq across all constraints.
      return string.Format(@"SELECT 
 c.CONSTNAME,
 c.TABNAME,
 c.COLNAME, 
 i.TYPE,
 c.ColSeq AS Position,
 c.TABSCHEMA
 FROM SYSCAT.TABCONST i
 INNER JOIN SYSCAT.KEYCOLUSE c ON (i.TABSCHEMA = c.TABSCHEMA AND i.TABNAME = c.TABNAME AND i.CONSTNAME = c.CONSTNAME)
 WHERE i.TABSCHEMA  = '{0}' AND (i.TYPE = 'P' OR i.TYPE = 'U' OR i.TYPE = 'F')
 ORDER BY Position", EscapeLiteral(schemaName));
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      // The LEFT JOIN looks up the referenced constraint in TABCONST to return its type at index
      // 4. The match uses the referenced schema, so keys that point into other schemas still
      // resolve, and a missing match leaves the type null.
      return string.Format(@"SELECT 
r.CONSTNAME,
r.TABNAME,
r.REFKEYNAME,
r.REFTABNAME,
i.TYPE,
r.UPDATERULE,
r.DELETERULE
FROM SYSCAT.REFERENCES r
LEFT JOIN SYSCAT.TABCONST i ON (i.TABSCHEMA = r.REFTABSCHEMA AND i.TABNAME = r.REFTABNAME AND i.CONSTNAME = r.REFKEYNAME)
WHERE r.TABSCHEMA = '{0}'", EscapeLiteral(schemaName));
    }

    public string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// names is inserted as is after IN, so the caller must pass a complete parenthesised list of
    /// quoted schema names such as ('A','B'). Ordering by schema and constraint name keeps the
    /// column pairs of one foreign key together.
    /// </summary>
    public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
    {
      // Referencing and referenced columns are paired by their position in the key (COLSEQ), one
      // row per pair. The <> keeps only references that leave their own schema.
      return string.Format(@"SELECT 
r.TABSCHEMA as CONSTRAINT_SCHEMA,
r.CONSTNAME as CONSTRAINT_NAME,
r.TABNAME as TABLE_NAME,
col.COLNAME as COLUMN_NAME,
r.REFTABSCHEMA as REFERENCED_SCHEMA,
r.REFKEYNAME as REFERENCED_CONSTRAINT_NAME,
r.REFTABNAME as REFERENCED_TABLE_NAME,
ref.COLNAME as REFERENCED_COLUMN_NAME,
r.UPDATERULE,
r.DELETERULE
FROM SYSCAT.REFERENCES r
INNER JOIN SYSCAT.KEYCOLUSE col ON (col.TABSCHEMA = r.TABSCHEMA AND col.TABNAME = r.TABNAME AND col.CONSTNAME = r.CONSTNAME)
INNER JOIN SYSCAT.KEYCOLUSE ref ON (ref.TABSCHEMA = r.REFTABSCHEMA AND ref.TABNAME = r.REFTABNAME AND ref.CONSTNAME = r.REFKEYNAME AND ref.COLSEQ = col.COLSEQ)
WHERE r.TABSCHEMA <> r.REFTABSCHEMA AND r.TABSCHEMA in {0}
ORDER BY CONSTRAINT_SCHEMA, CONSTRAINT_NAME", names);
    }
    
    public string GetPackagesDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Keeps procedures, and functions other than column and row functions, whose origin is E, Q or
    /// U. Ordering by name and then ROUTINEID keeps overloads of one name adjacent, and
    /// SPECIFICNAME tells them apart.
    /// </summary>
    public string GetRoutinesDescribeSql(string catalogName, string schemaName)
    {
      return string.Format(@"SELECT
ROUTINENAME,
SPECIFICNAME,
ROUTINEID, 
FUNCTIONTYPE,
RETURN_TYPENAME,
RESULT_SETS,
REMARKS
FROM SYSCAT.ROUTINES
WHERE ((ROUTINETYPE = 'F' AND FUNCTIONTYPE <> 'C' AND FUNCTIONTYPE <> 'R' AND ORIGIN IN ('E', 'Q', 'U')) OR (ROUTINETYPE = 'P' AND ORIGIN IN ('E', 'Q', 'U')))
AND ROUTINESCHEMA = '{0}'
ORDER BY ROUTINENAME, ROUTINEID", EscapeLiteral(schemaName));
    }

    /// <summary>
    /// Drops parameter rows whose ROWTYPE is C or R. Rows are sorted by routine name and then
    /// ordinal, so overloads that share a name interleave: two versions of F give F ordinal 1, F
    /// ordinal 1, F ordinal 2. SPECIFICNAME at index 1 is what ties a parameter to its routine row.
    /// </summary>
    public string GetParametersDescribeSql(string catalogName, string schemaName)
    {
      return string.Format(@"SELECT
ROUTINENAME,
SPECIFICNAME,
PARMNAME,
ORDINAL,
ROWTYPE As Direction,
TYPENAME,
LENGTH,
CASE WHEN TYPENAME = 'NUMERIC' OR TYPENAME = 'DECIMAL' OR TYPENAME = 'FLOAT' OR TYPENAME = 'TIMESTAMP'
     THEN Length
ELSE 
	CASE WHEN TYPENAME = 'DECFLOAT'
    THEN
	     CASE WHEN Length = 8
         THEN 16
         ELSE 34 
	     END
    ELSE -1 
	END
END as Precision,
SCALE,
ROWTYPE
FROM SYSCAT.ROUTINEPARMS
WHERE ROWTYPE <> 'C' AND ROWTYPE <> 'R' AND ROUTINESCHEMA = '{0}'
ORDER BY ROUTINENAME, ORDINAL", EscapeLiteral(schemaName));
    }
  }
}
