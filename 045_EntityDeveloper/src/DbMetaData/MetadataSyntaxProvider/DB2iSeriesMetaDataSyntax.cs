/*
 * Builds SQL text that reads metadata from the QSYS2 catalog views of a DB2 server: schemas,
 * tables, columns, key columns, foreign keys, routines and their parameters. Each supported method
 * escapes the schema name or pattern with EscapeLiteral and formats it into a fixed query. The
 * result is only a string for the caller to execute; nothing here opens a connection. The
 * constraint constants match the CONSTRAINT_TYPE values that the key query filters on. Per-table,
 * view, package and cross-schema lookups throw NotSupportedException, so only the schema-wide
 * queries are available.
 */
using System;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
    class DB2iSeriesMetaDataSyntax : IMetaDataSyntaxProvider
    {

        /// <summary>
        /// These texts equal the CONSTRAINT_TYPE values kept by GetColumnsKeysDescribeSql, so a
        /// returned key row can be classified by comparing its type with them.
        /// </summary>
        public const string PRIMARY_KEY_TEXT = "PRIMARY KEY";
        public const string FOREIGN_KEY_TEXT = "FOREIGN KEY";
        public const string UNIQUE = "UNIQUE";

        private Version serverVersion;

        public DB2iSeriesMetaDataSyntax(Version serverVersion)
        {
            this.serverVersion = serverVersion;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal; for example,
        /// it's becomes it''s. A null value stays null, which string.Format writes as an empty
        /// literal ''. LIKE wildcards such as % and _ are not escaped.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The % pattern given to the LIKE in GetSchemaDescribeSql matches every schema name.
        /// </summary>
        public string GetAllSchemaDescribeSql(string catalogName)
        {
            return GetSchemaDescribeSql(catalogName, "%");
        }

        /// <summary>
        /// Lists schemas whose name matches the LIKE pattern. It leaves out schemas with no creator
        /// and the listed system schemas.
        /// </summary>
        public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
        {
            return string.Format(
                @"SELECT SCHEMA_NAME FROM QSYS2.SYSSCHEMAS
        WHERE
          SCHEMA_CREATOR IS NOT NULL AND SCHEMA_NAME NOT IN ('SYSCAT', 'SYSFUN', 'SYSPROC', 'SYSPUBLIC', 'SYSIBM', 'SYSIBMADM', 'SYSSTAT', 'SYSTOOLS', 'SQLJ')
          AND 
          SCHEMA_NAME LIKE '{0}'",
                EscapeLiteral(schemaNameTemplate)
            );
        }

        /// <summary>
        /// Keeps table types T, V, L and P and drops system tables; the long comment is returned
        /// under the alias Comment.
        /// </summary>
        public string GetAllTablesDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
                @"SELECT
            TABLE_NAME,
            TABLE_TYPE,
            LONG_COMMENT as Comment
          FROM QSYS2.SYSTABLES
          WHERE (TABLE_TYPE = 'T' OR TABLE_TYPE = 'V' OR TABLE_TYPE = 'L' OR TABLE_TYPE = 'P') AND SYSTEM_TABLE = 'N' AND TABLE_SCHEMA = '{0}'",
                EscapeLiteral(schemaName)
            );
        }

        /// <summary>
        /// Returns every non-hidden column of every table in the schema in one query. Nullable,
        /// IDENTITY and COMPUTED come back as 1 or 0. Precision is LENGTH for NUMERIC, DECIMAL,
        /// FLOAT and TIMESTAMP. For DECFLOAT, a LENGTH of 8 gives 16 and any other length gives 34.
        /// All other types give -1. Rows are sorted by ordinal position only, so columns of
        /// different tables are interleaved rather than grouped by TABLE_NAME.
        /// </summary>
        public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT
TABLE_NAME,
COLUMN_NAME,
ORDINAL_POSITION as Position,
CASE WHEN IS_NULLABLE = 'Y' THEN 1 ELSE 0 END as Nullable,
DATA_TYPE,
LENGTH,
CASE WHEN DATA_TYPE = 'NUMERIC' OR DATA_TYPE = 'DECIMAL' OR DATA_TYPE = 'FLOAT' OR DATA_TYPE = 'TIMESTAMP'
     THEN LENGTH
ELSE 
	CASE WHEN DATA_TYPE = 'DECFLOAT'
    THEN
	     CASE WHEN LENGTH = 8
         THEN 16
         ELSE 34 
	     END
    ELSE -1 
	END
END as Precision,
NUMERIC_SCALE,
COLUMN_DEFAULT,
LONG_COMMENT as Commment, 
CASE WHEN IS_IDENTITY = 'Y' THEN 1 ELSE 0 END as IDENTITY,
CASE WHEN HAS_DEFAULT  = 'A' THEN 1 ELSE 0 END as COMPUTED
FROM  QSYS2.SYSCOLUMNS WHERE HIDDEN  = 'N' AND TABLE_SCHEMA = '{0}'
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
        /// Joins each constraint to its key columns by schema and constraint name, keeping primary,
        /// unique and foreign keys. Sorting is by column position only, so rows of different
        /// constraints interleave.
        /// </summary>
        public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT 
 c.CONSTRAINT_NAME,
 c.TABLE_NAME,
 c.COLUMN_NAME, 
 i.CONSTRAINT_TYPE,
 c.ORDINAL_POSITION AS Position,
 c.TABLE_SCHEMA
 FROM QSYS2.SYSCST i
 INNER JOIN QSYS2.SYSKEYCST c ON (i.TABLE_SCHEMA = c.TABLE_SCHEMA AND i.CONSTRAINT_NAME = c.CONSTRAINT_NAME)
 WHERE i.TABLE_SCHEMA  = '{0}' AND (i.CONSTRAINT_TYPE = 'PRIMARY KEY' OR i.CONSTRAINT_TYPE = 'UNIQUE' OR i.CONSTRAINT_TYPE = 'FOREIGN KEY')
 ORDER BY Position", 
                EscapeLiteral(schemaName)
            );
        }

        public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each referential constraint is joined to SYSCST twice. The first join, on the constraint
        /// itself, gives its table. The second, through the unique constraint it points at, gives
        /// the referenced constraint, table and type. The filter on i.TABLE_SCHEMA drops rows where
        /// the first join found nothing. The result holds two CONSTRAINT_NAME and two TABLE_NAME
        /// columns, which differ only by position.
        /// </summary>
        public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT 
r.CONSTRAINT_NAME,
i.TABLE_NAME,
ref.CONSTRAINT_NAME,
ref.TABLE_NAME,
ref.CONSTRAINT_TYPE,
r.UPDATE_RULE,
r.DELETE_RULE
FROM QSYS2.SYSREFCST r
LEFT JOIN QSYS2.SYSCST i ON (i.CONSTRAINT_SCHEMA = r.CONSTRAINT_SCHEMA AND i.CONSTRAINT_NAME = r.CONSTRAINT_NAME)
LEFT JOIN QSYS2.SYSCST ref ON (ref.CONSTRAINT_SCHEMA = r.UNIQUE_CONSTRAINT_SCHEMA AND ref.CONSTRAINT_NAME = r.UNIQUE_CONSTRAINT_NAME)
WHERE i.TABLE_SCHEMA = '{0}'", 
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
        /// Lists functions other than FUNCTION_TYPE C and R, plus procedures, both limited to
        /// origins E, Q and U. The outer join adds a return type only for functions, so procedures
        /// get a null return type. A CHAR or VARCHAR result with CCSID 65535 is reported as char
        /// for bit data or varchar for bit data; any other type is its lowercase name. The third
        /// column is the constant 0.
        /// </summary>
        public string GetRoutinesDescribeSql(string catalogName, string schemaName)
        {
            return string.Format(
            @"SELECT
F.ROUTINE_NAME as ROUTINE_NAME,
F.SPECIFIC_NAME,
0,
F.FUNCTION_TYPE,
CASE
    WHEN Res.DATA_TYPE IN ('CHAR', 'CHARACTER') AND Res.CCSID = 65535 THEN 'char for bit data'
    WHEN Res.DATA_TYPE IN ('VARCHAR', 'CHARACTER VARYING') AND Res.CCSID = 65535 THEN 'varchar for bit data'
       ELSE LOWER(Res.DATA_TYPE)
END AS RETURN_TYPENAME,
F.NUMBER_OF_RESULTS,
F.LONG_COMMENT
FROM QSYS2.SYSROUTINES F LEFT OUTER JOIN
       QSYS2.SYSPARMS Res ON (F.SPECIFIC_SCHEMA = Res.SPECIFIC_SCHEMA AND
                              F.SPECIFIC_NAME = Res.SPECIFIC_NAME AND
                              F.ROUTINE_TYPE = 'FUNCTION' AND
                              (Res.ROW_TYPE IN ('R', 'C') OR Res.ROW_TYPE IS NULL))
WHERE ((F.ROUTINE_TYPE = 'FUNCTION' AND F.FUNCTION_TYPE <> 'C' AND F.FUNCTION_TYPE <> 'R' AND F.FUNCTION_ORIGIN IN ('E', 'Q', 'U')) OR (F.ROUTINE_TYPE = 'PROCEDURE' AND F.FUNCTION_ORIGIN IN ('E', 'Q', 'U')))
AND F.ROUTINE_SCHEMA = '{0}'
ORDER BY ROUTINE_NAME", 
                EscapeLiteral(schemaName));
        }

        /// <summary>
        /// The inner join with ROUTINE_TYPE limits the listed parameters to functions and procedures,
        /// so parameters of both are returned by this query.
        /// </summary>
        public string GetParametersDescribeSql(string catalogName, string schemaName)
        {
            // Rows with ROW_TYPE C or R are excluded, so the result rows that
            // GetRoutinesDescribeSql uses as return types do not appear as parameters. Bit data
            // types are named as in the routines query, and rows are sorted by routine name, then
            // parameter position.
            return string.Format(
            @"SELECT
F.ROUTINE_NAME As ROUTINENAME,
Par.SPECIFIC_NAME,
Par.PARAMETER_NAME,
Par.ORDINAL_POSITION as ORDINAL_POSITION,
Par.PARAMETER_MODE,
       CASE
         WHEN Par.DATA_TYPE IN ('CHAR', 'CHARACTER') AND Par.CCSID = 65535 THEN 'char for bit data'
         WHEN Par.DATA_TYPE IN ('VARCHAR', 'CHARACTER VARYING') AND Par.CCSID = 65535 THEN 'varchar for bit data'
         ELSE LOWER(Par.DATA_TYPE)
       END AS DATA_TYPE,
Par.CHARACTER_MAXIMUM_LENGTH AS LENGTH,
Par.NUMERIC_PRECISION AS Precision,
Par.NUMERIC_SCALE AS Scale,
Par.ROW_TYPE
  FROM QSYS2.SYSPARMS Par INNER JOIN
       QSYS2.SYSROUTINES F ON (Par.SPECIFIC_SCHEMA = F.SPECIFIC_SCHEMA AND
                               Par.SPECIFIC_NAME = F.SPECIFIC_NAME AND
                               F.ROUTINE_TYPE IN ('FUNCTION', 'PROCEDURE'))
WHERE Par.ROW_TYPE <> 'C' AND Par.ROW_TYPE <> 'R' AND F.ROUTINE_SCHEMA = '{0}'
ORDER BY ROUTINENAME, ORDINAL_POSITION", 
                EscapeLiteral(schemaName)
            );
        }
    }
}
