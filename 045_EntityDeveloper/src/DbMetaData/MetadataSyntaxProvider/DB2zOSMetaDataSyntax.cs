/*
 * Builds SQL text that reads metadata from the SYSIBM catalog tables of a DB2 server: schemas,
 * tables, columns, key columns, foreign keys, routines and parameters. Each supported method
 * escapes the schema name or pattern with EscapeLiteral and formats it into a fixed query string
 * for the caller to run. The constraint constants are the one-letter TYPE codes that the key query
 * filters on. Per-table, view, package and cross-schema queries throw NotSupportedException.
 */
using System;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
    class DB2zOSMetaDataSyntax : IMetaDataSyntaxProvider
    {
        /// <summary>
        /// One-letter codes matching the TYPE values kept by GetColumnsKeysDescribeSql.
        /// </summary>
        public const string PRIMARY_KEY_TEXT = "P";
        public const string FOREIGN_KEY_TEXT = "F";
        public const string UNIQUE = "U";

        private Version serverVersion;

        public DB2zOSMetaDataSyntax(Version serverVersion)
        {
            this.serverVersion = serverVersion;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside its SQL literal; for example, it's
        /// becomes it''s. A null value stays null and formats as an empty literal ''. LIKE
        /// wildcards are left untouched.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public string GetAllSchemaDescribeSql(string catalogName)
        {
            return GetSchemaDescribeSql(catalogName, "%");
        }

        /// <summary>
        /// Schemas are read as the distinct creators found in SYSTABLES, so a schema that owns no
        /// table does not appear.
        /// </summary>
        public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
        {
            return string.Format(
                "SELECT DISTINCT CREATOR FROM SYSIBM.SYSTABLES WHERE CREATOR LIKE '{0}'",
                EscapeLiteral(schemaNameTemplate)
            );
        }

        /// <summary>
        /// Keeps tables and views only; RTRIM strips the trailing blanks from the stored name.
        /// </summary>
        public string GetAllTablesDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
                @"SELECT
            RTRIM(NAME),
            TYPE,
            REMARKS as Comment
          FROM SYSIBM.SYSTABLES
          WHERE (TYPE = 'T' OR TYPE = 'V') AND CREATOR = '{0}'",
                EscapeLiteral(schemaName)
            );
        }

        public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT
TBNAME,
NAME,
COLNO as Position,
CASE WHEN NULLS = 'Y' THEN 1 ELSE 0 END as Nullable,
COLTYPE,
LENGTH,
CASE WHEN COLTYPE = 'NUMERIC' OR COLTYPE = 'DECIMAL' OR COLTYPE = 'FLOAT' OR COLTYPE = 'TIMESTAMP'
     THEN LENGTH
ELSE 
	CASE WHEN COLTYPE = 'DECFLOAT'
    THEN
	     CASE WHEN LENGTH = 8
         THEN 16
         ELSE 34 
	     END
    ELSE -1 
	END
END as Precision,
Scale,
DEFAULTVALUE,
REMARKS as Commment, 
CASE WHEN DEFAULT = 'I' OR DEFAULT = 'J' THEN 1 ELSE 0 END as IDENTITY,
CASE WHEN DEFAULT  = 'A' THEN 1 ELSE 0 END as COMPUTED
FROM  SYSIBM.SYSCOLUMNS WHERE HIDDEN  <> 'S' AND TBCREATOR = '{0}'
ORDER BY Position", 
                EscapeLiteral(schemaName)
            );
        }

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

        /// <summary>
        /// Joins each table constraint to its key columns by creator and constraint name, keeping
        /// types P, U and F. Sorting is by column sequence only.
        /// </summary>
        public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT 
 c.CONSTNAME,
 c.TBNAME,
 c.COLNAME, 
 i.TYPE,
 c.COLSEQ AS Position,
 c.TBCREATOR
 FROM SYSIBM.SYSTABCONST i
 INNER JOIN SYSIBM.SYSKEYCOLUSE c ON (i.TBCREATOR = c.TBCREATOR AND i.CONSTNAME = c.CONSTNAME)
 WHERE i.TBCREATOR  = '{0}' AND (i.TYPE = 'P' OR i.TYPE = 'U' OR i.TYPE = 'F')
 ORDER BY Position", 
                EscapeLiteral(schemaName)
            );
        }

        public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The update rule is returned as the constant 'A' because only the delete rule is read
        /// from SYSRELS. The join on the referenced table keeps only the constraint whose index
        /// enforces the parent key.
        /// </summary>
        public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT 
r.RELNAME,
r.TBNAME,
i.CONSTNAME,
r.REFTBNAME,
i.TYPE,
'A' AS UPDATERULE,
r.DELETERULE
FROM SYSIBM.SYSRELS r
LEFT JOIN SYSIBM.SYSTABCONST i ON (i.TBCREATOR = r.REFTBCREATOR AND i.TBNAME = r.REFTBNAME AND i.IXOWNER = r.IXOWNER AND i.IXNAME = r.IXNAME)
WHERE r.CREATOR = '{0}'", 
                EscapeLiteral(schemaName)
            );
        }

        public string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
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

        /// <summary>
        /// Lists functions other than FUNCTION_TYPE C and R, plus procedures, both with origins E,
        /// Q and U. The outer join on schema, name, owner and specific name adds the result row as
        /// the return type. A CHAR or VARCHAR with subtype B becomes, for example, char for bit
        /// data; other types give their trimmed lowercase name. Rows are sorted by name, then
        /// ROUTINEID, so routines sharing a name come out in a fixed order.
        /// </summary>
        public string GetRoutinesDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT
F.NAME As NAME,
F.SPECIFICNAME,
F.ROUTINEID As ROUTINEID, 
F.FUNCTION_TYPE,
CASE
    WHEN Res.TYPENAME IN ('CHAR', 'VARCHAR') AND Res.SUBTYPE = 'B' THEN LOWER(RTRIM(Res.TYPENAME) || ' for bit data')
    ELSE LOWER(RTRIM(Res.TYPENAME))
END AS ReturnTypeName,
F.RESULT_SETS,
F.REMARKS
FROM SYSIBM.SYSROUTINES F LEFT OUTER JOIN
       SYSIBM.SYSPARMS Res ON (F.SCHEMA = Res.SCHEMA AND
                               F.NAME = Res.NAME AND
                               F.OWNER = Res.OWNER AND
                               F.SPECIFICNAME = Res.SPECIFICNAME AND
                               (Res.ROWTYPE IN ('R', 'C') OR Res.ROWTYPE IS NULL))
WHERE ((F.ROUTINETYPE = 'F' AND F.FUNCTION_TYPE <> 'C' AND F.FUNCTION_TYPE <> 'R' AND F.ORIGIN IN ('E', 'Q', 'U')) OR (F.ROUTINETYPE = 'P' AND F.ORIGIN IN ('E', 'Q', 'U')))
AND F.SCHEMA = '{0}'
ORDER BY NAME, ROUTINEID", 
                EscapeLiteral(schemaName));
        }

        /// <summary>
        /// Reads parameters from SYSPARMS alone, filtered only by schema, and drops the ROWTYPE C
        /// and R rows that the routines query uses as return types. ROWTYPE is returned twice, once
        /// under the alias Direction. Precision is derived from LENGTH as in the columns query.
        /// Rows are sorted by routine name, then ordinal.
        /// </summary>
        public string GetParametersDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT
NAME,
SPECIFICNAME,
PARMNAME,
ORDINAL,
ROWTYPE As Direction,
TYPENAME,
LENGTH,
CASE WHEN TYPENAME = 'NUMERIC' OR TYPENAME = 'DECIMAL' OR TYPENAME = 'FLOAT' OR TYPENAME = 'TIMESTAMP'
     THEN LENGTH
ELSE 
	CASE WHEN TYPENAME = 'DECFLOAT'
    THEN
	     CASE WHEN LENGTH = 8
         THEN 16
         ELSE 34 
	     END
    ELSE -1 
	END
END as Precision,
SCALE,
ROWTYPE
FROM SYSIBM.SYSPARMS
WHERE ROWTYPE <> 'C' AND ROWTYPE <> 'R' AND SCHEMA = '{0}'
ORDER BY NAME, ORDINAL", 
                EscapeLiteral(schemaName)
            );
        }
    }
}
