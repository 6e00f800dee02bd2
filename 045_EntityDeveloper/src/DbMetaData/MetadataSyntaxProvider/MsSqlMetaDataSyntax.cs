/*
 * Builds SQL Server metadata queries as strings: schemas, tables, columns, keys, foreign keys,
 * routines, parameters and cross-schema relations. The constructor stores the server version,
 * whether it is Azure, and whether descriptions are wanted. Most methods then pick a template
 * based on three things: whether the major version is above 8, whether the server is Azure, and
 * whether comments are requested. Most fill {0} with the catalog through QuoteIfNeed and {1} with
 * the schema after EscapeTheName doubles its single quotes. The public index constants give each
 * result column's ordinal, so callers can read rows by position.
 */
using System;

using System.Text.RegularExpressions;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  class MsSqlMetaDataSyntax : IMetaDataSyntaxProvider
  {
    #region Schema

    const string SCHEMA_SQL_FORMAT_PART = @"
SELECT 
  s.name 
FROM 
  sys.schemas s, sys.database_principals p
WHERE 
  s.principal_id = p.principal_id
  AND (p.type = 'S' or p.type = 'U')";

    /// <summary>
    /// Lists every user schema for major versions above 8. It keeps only schemas owned by SQL or
    /// Windows user principals (type S or U) and drops the system schemas; it has no placeholders,
    /// so it is returned unformatted.
    /// </summary>
    const string ALL_SCHEMA_SQL_FORMAT = @"
SELECT 
  s.name 
FROM 
  sys.schemas s, sys.database_principals p
WHERE 
  s.principal_id = p.principal_id
  AND (p.type = 'S' or p.type = 'U')
  AND s.name <> 'INFORMATION_SCHEMA'
  AND s.name <> 'sys'";

    /// <summary>
    /// {0} is a LIKE pattern: EscapeTheName doubles its quotes but leaves the % and _ wildcards
    /// active.
    /// </summary>
    const string SCHEMA_SQL_FORMAT = @"
SELECT 
  s.name 
FROM 
  sys.schemas s, sys.database_principals p
WHERE 
  s.principal_id = p.principal_id
  AND (p.type = 'S' or p.type = 'U')
  AND s.name LIKE '{0}'";

    /// <summary>
    /// Variant for major version 8 and below, which reads INFORMATION_SCHEMA.SCHEMATA filtered by
    /// catalog in {0}.
    /// </summary>
    const string ALL_SCHEMA_SQL2000_FORMAT = @"SELECT schema_name FROM INFORMATION_SCHEMA.SCHEMATA
  WHERE catalog_name = '{0}'
  AND schema_name <> 'INFORMATION_SCHEMA'
  AND schema_name <> 'sys'";

    const string SCHEMA_SQL2000_FORMAT = @"SELECT schema_name FROM INFORMATION_SCHEMA.SCHEMATA
  WHERE catalog_name = '{0}'
  AND schema_name <> 'INFORMATION_SCHEMA'
  AND schema_name <> 'sys'
  AND schema_name LIKE '{1}'";

    public const int SCHEMA_NAME_INDEX = 0;

    #endregion

    #region Columns
    #region GET_COLUMNS_SQL

    const string GET_COLUMNS_SQL2000_FORMAT = @"SELECT
c.TABLE_NAME, c.COLUMN_NAME, c.ORDINAL_POSITION, c.IS_NULLABLE, c.DATA_TYPE, 
c.CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, CHARACTER_SET_NAME, COLLATION_CATALOG, 
COLUMN_DEFAULT,
COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'IsIdentity') AS IsIdentity,
COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'IsComputed') AS IsExpression,
'' As Description
FROM
  {0}.INFORMATION_SCHEMA.COLUMNS c
WHERE 
  c.TABLE_SCHEMA = N'{1}'";

    /// <summary>
    /// Column query with the MS_Description extended property. The LEFT JOIN keeps columns that
    /// have no description, with Description as NULL; minor_id = ColumnId with class = 1 picks the
    /// column-level property rather than the table's.
    /// </summary>
    const string GET_COLUMNS_SQL_FORMAT = @"SELECT
c.TABLE_NAME, c.COLUMN_NAME, c.ORDINAL_POSITION, c.IS_NULLABLE, c.DATA_TYPE, 
c.CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, CHARACTER_SET_NAME, COLLATION_CATALOG, 
COLUMN_DEFAULT,
COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'IsIdentity') AS IsIdentity,
COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'IsComputed') AS IsExpression,
[Description] = ex.value
FROM
  {0}.INFORMATION_SCHEMA.COLUMNS c
LEFT OUTER JOIN  
    sys.extended_properties ex  
ON  
    ex.major_id = OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']') 
    AND ex.minor_id = COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'ColumnId')
    AND ex.name = 'MS_Description' AND class = 1
WHERE 
  c.TABLE_SCHEMA = N'{1}'";

    /// <summary>
    /// Has the same 14 result columns as the description variant, but Description is always ''.
    /// Because of this, COLUMN_MS_DESCRIPTION__INDEX stays valid whichever template is chosen.
    /// </summary>
    const string GET_COLUMNS_WITHOUT_DESCRIPTION_SQL_FORMAT = @"SELECT
c.TABLE_NAME, c.COLUMN_NAME, c.ORDINAL_POSITION, c.IS_NULLABLE, c.DATA_TYPE, 
c.CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, CHARACTER_SET_NAME, COLLATION_CATALOG, 
COLUMN_DEFAULT,
COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'IsIdentity') AS IsIdentity,
COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'IsComputed') AS IsExpression,
'' As Description
FROM
  {0}.INFORMATION_SCHEMA.COLUMNS c
WHERE 
  c.TABLE_SCHEMA = N'{1}'";
    #endregion
    /// <summary>
    /// Ordinals 0 to 13 follow the SELECT order shared by all column templates, including the
    /// table-valued function one.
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

    public const int COLUMN_EXPRESSION_INDEX = 12;

    public const int COLUMN_MS_DESCRIPTION__INDEX = 13;
    #endregion

    #region Keys
    /// <summary>
    /// The ORDER BY groups rows by constraint, then ORDINAL_POSITION, so the columns of a
    /// multi-column key arrive together in key order. The WHERE on kcu drops constraints that have
    /// no key-column rows, despite the left join.
    /// </summary>
    const string COLUMNS_KEYS_SQL_FORMAT = @"SELECT 
  kcu.CONSTRAINT_NAME, kcu.TABLE_NAME, kcu.COLUMN_NAME, tc.CONSTRAINT_TYPE 
FROM 
  {0}.INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc
left join 
  {0}.INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu
on
  tc.CONSTRAINT_NAME=kcu.CONSTRAINT_NAME AND tc.CONSTRAINT_SCHEMA=kcu.CONSTRAINT_SCHEMA
WHERE
  kcu.TABLE_SCHEMA = N'{1}'
ORDER BY tc.CONSTRAINT_SCHEMA, kcu.CONSTRAINT_NAME, kcu.ORDINAL_POSITION
--AND 
--  CONSTRAINT_TYPE in ('UNIQUE', 'PRIMARY KEY')";

    public const int CONSTRAINT_NAME_INDEX = 0;
    public const int TABLE_NAME_KEYINFO_INDEX = 1;
    public const int COLUMN_NAME_KEYINFO_INDEX = 2;
    public const int CONSTRAINT_TYPE_INDEX = 3;
    #endregion

    #region Constraints
    /// <summary>
    /// Keeps only foreign keys whose referenced constraint is in the same schema {1}; keys that
    /// point to another schema come from the cross-schema query instead.
    /// </summary>
    const string FOREIGN_KEYS_FORMAT = @"
SELECT
  CONSTRAINT_NAME, UNIQUE_CONSTRAINT_NAME, UPDATE_RULE, DELETE_RULE
FROM
  {0}.INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS
WHERE
  CONSTRAINT_SCHEMA = UNIQUE_CONSTRAINT_SCHEMA
AND
  UNIQUE_CONSTRAINT_SCHEMA=N'{1}'";

    public const int CONSTRAINT_NAME_FK_INDEX = 0;
    public const int RELATION_CONSTRAIN_NAME_FK_INDEX = 1;
    public const int UPDATE_RULE_FK_INDEX = 2;
    public const int DELETE_RULE_FK_INDEX = 3;
    #endregion

    #region Parameters
    /// <summary>
    /// Rows are ordered by ORDINAL_POSITION across all routines, not grouped per routine. The name
    /// filters exclude replication and diagram helper routines.
    /// </summary>
    const string PARAMETERS_LIST = @"
SELECT 
  SPECIFIC_NAME, PARAMETER_NAME, ORDINAL_POSITION,
  PARAMETER_MODE, IS_RESULT, DATA_TYPE, 
  CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE
FROM
  {0}.INFORMATION_SCHEMA.PARAMETERS
WHERE 
  SPECIFIC_SCHEMA = '{1}'
  AND SPECIFIC_NAME NOT LIKE 'ap_cft_%'
  AND SPECIFIC_NAME NOT LIKE 'dt_%'
  AND SPECIFIC_NAME NOT LIKE 'MSmerge_%'
  AND SPECIFIC_NAME NOT LIKE 'sp_cft_%'
  AND SPECIFIC_NAME NOT LIKE 'sp_sel_%'
  AND SPECIFIC_NAME NOT LIKE 'sp_alterdiagram%'
  AND SPECIFIC_NAME NOT LIKE 'sp_creatediagram%'
  AND SPECIFIC_NAME NOT LIKE 'sp_dropdiagram%'
  AND SPECIFIC_NAME <> 'sp_helpdiagramdefinition'
  AND SPECIFIC_NAME <> 'sp_helpdiagrams'
  AND SPECIFIC_NAME <> 'sp_renamediagram'
  AND SPECIFIC_NAME <> 'sp_upgraddiagrams'
  AND SPECIFIC_NAME <> 'fn_diagramobjects'
  AND SPECIFIC_NAME <> 'sp_renamediagram'
ORDER BY 
  ORDINAL_POSITION";
    
    public const int ROUTINE_NAME_PARAMETERS_INDEX = 0;
    public const int PARAMETER_NAME_PARAMETERS_INDEX = 1;
    public const int POSITION_PARAMETERS_INDEX = 2;
    /// <summary>
    /// The indexes are not listed in SELECT order: direction is 3, is-result is 4 and data type is
    /// 5, matching the SELECT.
    /// </summary>
    public const int DATA_TYPE_PARAMETERS_INDEX = 5;
    public const int DIRECTION_PARAMETERS_INDEX = 3;
    public const int IS_RESULT_PARAMETERS_INDEX = 4;
    public const int LENGTH_PARAMETERS_INDEX = 6;
    public const int PRECISION_PARAMETERS_INDEX = 7;
    public const int SCALE_PARAMETERS_INDEX = 8;
    #endregion

    #region CrossSchemaRelation
  /// <summary>
  /// Pairs each foreign-key column with the referenced column at the same ordinal_position, so a
  /// two-column key yields two rows. Only relations whose referenced schema differs from the
  /// constraint's schema are returned. {1} is an already-built IN list.
  /// </summary>
  const string CROSS_SCHEMA_RELATIONS_FORMAT = @"
SELECT
  rc.constraint_schema, rc.constraint_name, 
  rc.unique_constraint_schema, rc.unique_constraint_name, 
  kcu.table_name, kcu.column_name,
  relationKcu.table_name as ref_table_name, relationKcu.column_name as ref_column_name,
  update_rule, delete_rule
FROM
  INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS rc
INNER JOIN
  INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu
ON
  rc.CONSTRAINT_SCHEMA = kcu.CONSTRAINT_SCHEMA
AND
  rc.constraint_name = kcu.constraint_name
INNER JOIN
  INFORMATION_SCHEMA.KEY_COLUMN_USAGE relationKcu
ON
  rc.UNIQUE_CONSTRAINT_SCHEMA = relationKcu.CONSTRAINT_SCHEMA
AND
  rc.unique_constraint_name = relationKcu.constraint_name
AND
  kcu.ordinal_position = relationKcu.ordinal_position
WHERE
  rc.UNIQUE_CONSTRAINT_SCHEMA <> rc.CONSTRAINT_SCHEMA
AND
  rc.constraint_schema in {1}
ORDER BY
  rc.constraint_schema, rc.constraint_name";
    public const int CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX = 0;
    public const int CONSTRAINT_NAME_CROSS_SCHEMA_INDEX = 1;
    public const int RELATION_CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX = 2;
    public const int RELATION_CONSTRAINT_NAME_CROSS_SCHEMA_INDEX = 3;
    public const int TABLE_NAME_CROSS_SCHEMA_INDEX = 4;
    public const int COLUMN_NAME_CROSS_SCHEMA_INDEX = 5;
    public const int RELATION_TABLE_NAME_CROSS_SCHEMA_INDEX = 6;
    public const int RELATION_COLUMN_NAME_CROSS_SCHEMA_INDEX = 7;
    public const int UPDATE_RULE_CROSS_SCHEMA_INDEX = 8;
    public const int DELETE_RULE_CROSS_SCHEMA_INDEX = 9;
    #endregion

    #region Consts
    /// <summary>
    /// PRIMARY_KEY_TEXT and UNIQUE match INFORMATION_SCHEMA CONSTRAINT_TYPE values; VIEW_SELECTOR
    /// matches the TABLE_TYPE value for views.
    /// </summary>
    public const string PRIMARY_KEY_TEXT = "PRIMARY KEY";
    public const string UNIQUE = "UNIQUE";
    public const string UNICODE = "UNICODE";
    public const string VIEW_SELECTOR = "VIEW";
    #endregion

    System.Version serverVersion;
    bool isAzure;
    bool retrieveComments;

    public MsSqlMetaDataSyntax(System.Version serverVersion, bool retrieveComments)
    {
      this.serverVersion = serverVersion;
      // Azure detection is derived from the version once here; every later template choice reads
      // the stored flag.
      this.isAzure = SqlServerInfoUtils.IsAzure(serverVersion);
      this.retrieveComments = retrieveComments;
    }

    #region IMetaDataSyntaxProvider Members

    /// <summary>
    /// For major version 8 a null catalog is passed straight to String.Format, which renders it as
    /// an empty string; EscapeTheName is skipped because Regex.Replace throws on null.
    /// </summary>
    public string GetAllSchemaDescribeSql(string catalogName)
		{
			if (serverVersion.Major > 8)
      {
        return ALL_SCHEMA_SQL_FORMAT;
      }
      else
      {
        return String.Format(ALL_SCHEMA_SQL2000_FORMAT,
          catalogName != null ? EscapeTheName(catalogName) : catalogName);
      }
		}

		/// <summary>
		/// Above version 8 only the schema pattern is used; the catalog is ignored because
		/// sys.schemas is read in the current database.
		/// </summary>
		public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
		{
			if (serverVersion.Major > 8)
      {
				return String.Format(SCHEMA_SQL_FORMAT,
          schemaNameTemplate != null ? EscapeTheName(schemaNameTemplate) : schemaNameTemplate);
      }
      else
      {
        return String.Format(SCHEMA_SQL2000_FORMAT,
					catalogName != null ? EscapeTheName(catalogName) : catalogName,
          schemaNameTemplate != null ? EscapeTheName(schemaNameTemplate) : schemaNameTemplate);
      }
		}

		/// <summary>
		/// Two formatting passes: the first inserts the optional field, join and filter text, and
		/// turns {{0}} and {{1}} into {0} and {1]; the second fills in the catalog and schema.
		/// </summary>
		public string GetAllTablesDescribeSql(string catalogName, string schemaName)
		{
			const string SQL_FORMAT = @"SELECT DISTINCT
  TABLE_NAME, TABLE_TYPE {0}
FROM
  {{0}}.INFORMATION_SCHEMA.TABLES t{1}
WHERE 
  TABLE_SCHEMA = N'{{1}}'{2}";

      // The Description column is always present so TABLE_TYPE_MS_DESCRIPTION (2) is valid. It is
      // real only above version 8, off Azure, with comments on; otherwise it is ''.
      string addFields = (serverVersion.Major > 8 && !isAzure) && retrieveComments ? ", ep_desc.Value As Description" : ", '' As Description";
      // The ep join is needed by the where clause below even when comments are off; ep_desc is
      // added only when descriptions are requested. Both are skipped for Azure and version 8 and
      // below.
      string joinClause = (serverVersion.Major > 8 && !isAzure) ? @" 
LEFT JOIN
  sys.extended_properties ep
ON
  object_id('[' + t.TABLE_SCHEMA + '].[' + t.TABLE_NAME + ']') = ep.major_id
  AND 
	(ep.minor_id IS NULL OR ep.minor_id = 0)" + 
  ((serverVersion.Major > 8 && !isAzure) && retrieveComments ? @"LEFT OUTER JOIN
  sys.extended_properties ep_desc
ON
  object_id('[' + t.TABLE_SCHEMA + '].[' + t.TABLE_NAME + ']') = ep_desc.major_id
  AND (ep_desc.minor_id IS NULL OR ep_desc.minor_id = 0)
  AND ep_desc.name = N'MS_Description'" : "") : "";

      // Keeps a table if IsMSShipped is null, or if it is not shipped and has no extended property
      // (or only non-tools-support ones at table level). This excludes tables tagged
      // microsoft_database_tools_support. It refers to ep, so it is emitted only together with
      // that join.
      string whereClause = (serverVersion.Major > 8 && !isAzure) ? @" AND
  (OBJECTPROPERTY(object_id('[' + t.TABLE_SCHEMA + '].[' + t.TABLE_NAME + ']'), 'IsMSShipped') is null
  OR
  (
    (ep.name is null or
    (ep.name <> N'microsoft_database_tools_support' and ep.minor_id = 0))
    AND 
    OBJECTPROPERTY(object_id('[' + t.TABLE_SCHEMA + '].[' + t.TABLE_NAME + ']'), 'IsMSShipped') = 0)
  )" : "";

			// The inserted clauses contain no braces, so the second String.Format pass sees only
			// the {0} and {1} placeholders.
			string
			tableDescribeSql =
				String.Format(SQL_FORMAT, addFields, joinClause, whereClause);

			// For example, with schema O'Brien the second pass yields TABLE_SCHEMA = N'O''Brien'.
			return String.Format(tableDescribeSql,
					SqlServerInfo.Instance.QuoteIfNeed(catalogName),
					EscapeTheName(schemaName));
		}

		public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
		{
			if (serverVersion.Major > 8)
      {
				const string columndFormat = GET_COLUMNS_SQL_FORMAT;
				const string columndFormatWithoutComments = GET_COLUMNS_WITHOUT_DESCRIPTION_SQL_FORMAT;
				// Descriptions need major version above 8, a non-Azure server and
				// retrieveComments; any other combination uses the template with an empty
				// Description.
				return String.Format((!isAzure && retrieveComments) ? columndFormat : columndFormatWithoutComments, new object[] { 
                SqlServerInfo.Instance.QuoteIfNeed(catalogName),
                EscapeTheName(schemaName)});
      }
      else
      {
				return String.Format(GET_COLUMNS_WITHOUT_DESCRIPTION_SQL_FORMAT,
          SqlServerInfo.Instance.QuoteIfNeed(catalogName),
          EscapeTheName(schemaName));
      }
		}

		/// <summary>
		/// Adds a table-name predicate to whichever column template applies.
		/// </summary>
		public string GetOneTableColumnsDescribeSql(string catalogName,
			string schemaName, string tableName)
		{
			string formatStr;
      if (serverVersion.Major > 8)
      {
				formatStr = (!isAzure && retrieveComments) ?
					GET_COLUMNS_SQL_FORMAT : GET_COLUMNS_WITHOUT_DESCRIPTION_SQL_FORMAT;
				// The appended AND joins the template's trailing WHERE on TABLE_SCHEMA, so the
				// templates must keep that clause last.
				formatStr = formatStr + @"
AND
  c.TABLE_NAME = N'{2}'";
      }
      else
      {
				formatStr = GET_COLUMNS_WITHOUT_DESCRIPTION_SQL_FORMAT + @"
AND
  c.TABLE_NAME = N'{2}'";
      }
			// A null tableName skips escaping and is rendered empty by String.Format, so the
			// filter becomes c.TABLE_NAME = N''.
			return String.Format(formatStr,
        SqlServerInfo.Instance.QuoteIfNeed(catalogName),
				EscapeTheName(schemaName),
        tableName != null ? EscapeTheName(tableName) : tableName);
		}

		public string GetViewDescribeSql(string catalogName, string schemaName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Uses the same INFORMATION_SCHEMA.COLUMNS templates as tables, which include view
		/// columns, so rows are read with the same column indexes.
		/// </summary>
		public string GetViewColumnsDescribeSql(string catalogName,
			string schemaName)
		{
      if (serverVersion.Major > 8)
      {
				return String.Format(!isAzure && retrieveComments ?
					GET_COLUMNS_SQL_FORMAT : GET_COLUMNS_WITHOUT_DESCRIPTION_SQL_FORMAT,
          SqlServerInfo.Instance.QuoteIfNeed(catalogName),
          EscapeTheName(schemaName));
      }
      else
      {
				return String.Format(GET_COLUMNS_WITHOUT_DESCRIPTION_SQL_FORMAT,
          SqlServerInfo.Instance.QuoteIfNeed(catalogName),
          EscapeTheName(schemaName));
      }
		}

    /// <summary>
    /// Returns every key constraint column in the schema; callers match CONSTRAINT_TYPE against
    /// PRIMARY_KEY_TEXT or UNIQUE.
    /// </summary>
    public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
    {
			return string.Format(COLUMNS_KEYS_SQL_FORMAT,
				SqlServerInfo.Instance.QuoteIfNeed(catalogName),
				EscapeTheName(schemaName));
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
			return string.Format(FOREIGN_KEYS_FORMAT,
				SqlServerInfo.Instance.QuoteIfNeed(catalogName),
				EscapeTheName(schemaName));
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
			const string ROUTINES_LIST = @"
SELECT DISTINCT
  ROUTINE_NAME,
  ROUTINE_TYPE,
  DATA_TYPE
FROM
  {0}.INFORMATION_SCHEMA.ROUTINES r
WHERE
  ROUTINE_SCHEMA = '{1}'";
      string query = ROUTINES_LIST;
      // Above version 8, the IsMSShipped filter uses the three-part name so object_id resolves in
      // the routine's catalog.
      if (serverVersion.Major > 8)
      {
        query += @"
  AND 
  OBJECTPROPERTY(object_id('[' + r.ROUTINE_CATALOG + '].[' + r.ROUTINE_SCHEMA + '].[' + r.ROUTINE_NAME + ']'), 'IsMSShipped') = 0";
				// The name-pattern exclusions are added only off Azure; Azure relies on the
				// IsMSShipped filter alone.
				if (!isAzure)
        {
          query += @"
  AND r.ROUTINE_NAME NOT LIKE 'ap_cft_%'
  AND r.ROUTINE_NAME NOT LIKE 'dt_%'
  AND r.ROUTINE_NAME NOT LIKE 'MSmerge_%'
  AND r.ROUTINE_NAME NOT LIKE 'sp_cft_%'
  AND r.ROUTINE_NAME NOT LIKE 'sp_sel_%'
  AND r.ROUTINE_NAME NOT LIKE 'sp_alterdiagram%'
  AND r.ROUTINE_NAME NOT LIKE 'sp_creatediagram%'
  AND r.ROUTINE_NAME NOT LIKE 'sp_dropdiagram%'
  AND r.ROUTINE_NAME <> 'sp_helpdiagramdefinition'
  AND r.ROUTINE_NAME <> 'sp_helpdiagrams'
  AND r.ROUTINE_NAME <> 'sp_renamediagram'
  AND r.ROUTINE_NAME <> 'sp_upgraddiagrams'
  AND r.ROUTINE_NAME <> 'fn_diagramobjects'
  AND r.ROUTINE_NAME <> 'sp_renamediagram'";
				}
      }
			return string.Format(query,
				SqlServerInfo.Instance.QuoteIfNeed(catalogName),
				EscapeTheName(schemaName));
    }

    public string GetParametersDescribeSql(string catalogName, string schemaName)
    {
			return string.Format(PARAMETERS_LIST,
				SqlServerInfo.Instance.QuoteIfNeed(catalogName),
				EscapeTheName(schemaName));
    }

    /// <summary>
    /// names is inserted verbatim, so the caller must pass a parenthesised, quoted list such as
    /// ('dbo','sales'); no escaping happens here.
    /// </summary>
    public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
    {
			return string.Format(CROSS_SCHEMA_RELATIONS_FORMAT,
				SqlServerInfo.Instance.QuoteIfNeed(catalogName), names);
    }

    /// <summary>
    /// The query returns rows in the same 14-column layout as table columns, so the COLUMN_*
    /// indexes apply to them too.
    /// </summary>
    public string GetTableValuedFunctionColumnsDescribeSql(string catalogName, string schemaName)
    {
			const string columndFormat = GET_TABLE_VALUED_FUNCTIONS_COLUMNS_SQL_FORMAT;

			return String.Format(columndFormat,
				SqlServerInfo.Instance.QuoteIfNeed(catalogName),
				EscapeTheName(schemaName));
    }
    #endregion

    #region Table-valued functions
    /// <summary>
    /// Reads ROUTINE_COLUMNS, which describes the result columns of table-valued functions;
    /// Description is always '' here.
    /// </summary>
    const string GET_TABLE_VALUED_FUNCTIONS_COLUMNS_SQL_FORMAT = @"SELECT
c.TABLE_NAME, c.COLUMN_NAME, c.ORDINAL_POSITION, c.IS_NULLABLE, c.DATA_TYPE, 
c.CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE, CHARACTER_SET_NAME, COLLATION_CATALOG, 
COLUMN_DEFAULT,
COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'IsIdentity') AS IsIdentity,
COLUMNPROPERTY(OBJECT_ID('[' + c.TABLE_SCHEMA + '].[' + c.TABLE_NAME + ']'), c.COLUMN_NAME, 'IsComputed') AS IsExpression,
'' AS Description
FROM
  {0}.INFORMATION_SCHEMA.ROUTINE_COLUMNS c
WHERE 
  c.TABLE_SCHEMA = N'{1}'";
    #endregion

    #region ExtraTableInfo
    /// <summary>
    /// Ordinals for the result of GetAllTablesDescribeSql: name, type, description.
    /// </summary>
    public const int TABLE_NAME_TABLEINFO_INDEX = 0;

    public const int TABLE_TYPE_INDEX = 1;

    public const int TABLE_TYPE_MS_DESCRIPTION = 2;
    #endregion

    #region Routines
    /// <summary>
    /// Ordinals for GetRoutinesDescribeSql in SELECT order: name, type, data type.
    /// </summary>
    public const int ROUTINE_NAME_ROUTINES_INDEX = 0;
    public const int ROUTINE_TYPE_ROUTINES_INDEX = 1;
    public const int DATA_TYPE_ROUTINES_INDEX = 2;
    #endregion

    /// <summary>
    /// Doubles each single quote so a name can sit inside a '...' literal; for example, a'b becomes
    /// a''b. Regex.Replace throws on null, which is why several callers test for null first.
    /// </summary>
    public static string EscapeTheName(string name)
    {
      return Regex.Replace(name, @"'", "''");
    }
  }
}
