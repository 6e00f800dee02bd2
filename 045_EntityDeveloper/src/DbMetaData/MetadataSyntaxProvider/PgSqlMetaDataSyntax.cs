/*
 * Builds the PostgreSQL catalog queries that read schemas, tables, columns, keys, foreign keys,
 * routines and parameters, and publishes the zero-based positions of each result's columns. The
 * server version given to the constructor is checked on each call to pick catalog columns and
 * functions that exist on that release. Because of this, some result shapes depend on the version,
 * such as the array-type column and the key-index arrays. Schema names and LIKE patterns go
 * through two helpers that double single quotes and escape underscores before they are spliced
 * into the text. Interface members this provider does not serve throw NotSupportedException.
 */
using System;
using System.Linq;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  internal class PgSqlMetaDataSyntax : IMetaDataSyntaxProvider
  {
    #region Parameters

    /// <summary>
    /// Placeholder {1} takes the escaped schema name, and {0} gets the catalog name, which the text
    /// never uses. A user-defined parameter type reports its udt_name instead of the generic
    /// 'USER-DEFINED' label, so the type column names the actual type.
    /// </summary>
    private const string PARAMETERS_LIST = @"
SELECT 
  SPECIFIC_NAME, PARAMETER_NAME, ORDINAL_POSITION,
  PARAMETER_MODE, IS_RESULT,
  CASE WHEN DATA_TYPE = 'USER-DEFINED' THEN udt_name ELSE DATA_TYPE END as DATA_TYPE,
  CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE
from
  information_schema.parameters
where 
  SPECIFIC_SCHEMA = '{1}'
order by 
  ORDINAL_POSITION";

    /// <summary>
    /// Positions in a PARAMETERS_LIST row. The routine position reads SPECIFIC_NAME rather than the
    /// plain routine name. The constants are not declared in numeric order, so match them by value.
    /// </summary>
    public const int ROUTINE_NAME_PARAMETERS_INDEX = 0;
    public const int PARAMETER_NAME_PARAMETERS_INDEX = 1;
    public const int POSITION_PARAMETERS_INDEX = 2;
    public const int DATA_TYPE_PARAMETERS_INDEX = 5;
    public const int DIRECTION_PARAMETERS_INDEX = 3;
    public const int IS_RESULT_PARAMETERS_INDEX = 4;
    public const int LENGTH_PARAMETERS_INDEX = 6;
    public const int PRECISION_PARAMETERS_INDEX = 7;
    public const int SCALE_PARAMETERS_INDEX = 8;

    #endregion
    #region Cross Schema

    /// <summary>
    /// Returns one row per foreign-key column pair whose constraint schema differs from the
    /// referenced schema, limited to the schemas in the {1} list. The two key_column_usage joins
    /// line up referencing and referenced columns by ordinal_position, so a two-column key yields
    /// two rows. The referenced constraint must be a primary key or unique constraint whose key
    /// array equals the foreign key's referenced columns exactly.
    /// </summary>
    private const string CROSS_SCHEMA_RELATIONS_FORMAT = @"
SELECT
  ns.nspname as CONSTRAINT_SCHEMA,
  a.conname as CONSTRAINT_NAME,
  frns.nspname as REFERENCED_SCHEMA,
  b.conname as REFERENCED_CONSTRAINT_NAME,
  mycl.relname as TABLE_NAME, 
  kcu.column_name as COLUMN_NAME,
  frcl.relname as REFERENCED_TABLE_NAME,
  relation_kcu.column_name as REFERENCED_COLUMN_NAME,
  a.confupdtype as UPDATE_RULE,
  a.confdeltype as DELETE_RULE, 
  b.contype as REFERENCED_CONSTRAINT_TYPE
FROM 
  pg_constraint a
INNER JOIN 
  pg_constraint b ON (a.confrelid = b.conrelid AND a.confkey = b.conkey)
INNER JOIN 
  pg_namespace ns ON a.connamespace= ns.oid
INNER JOIN 
  pg_class mycl ON a.conrelid = mycl.oid
LEFT OUTER JOIN 
  pg_class frcl ON a.confrelid = frcl.oid 
INNER JOIN 
  pg_namespace frns ON frcl.relnamespace= frns.oid
left join
  information_schema.key_column_usage kcu
  on 
  kcu.constraint_schema = ns.nspname
  and
  kcu.constraint_name = a.conname
  and
  kcu.table_name = mycl.relname
left join
	information_schema.key_column_usage relation_kcu
	on 
	relation_kcu.constraint_schema = frns.nspname
	and
	relation_kcu.constraint_name = b.conname
	and
	relation_kcu.table_name = frcl.relname
  and 
  kcu.ordinal_position = relation_kcu.ordinal_position
WHERE a.contype = 'f' 
  AND (b.contype = 'p' OR b.contype = 'u')
AND
  ns.nspname <> frns.nspname
AND
  ns.nspname in {1}
ORDER BY
  ns.nspname, a.conname";

    /// <summary>
    /// Positions in a CROSS_SCHEMA_RELATIONS_FORMAT row; position 10, the referenced constraint
    /// type, has no constant here.
    /// </summary>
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

    /// <summary>
    /// These match the text produced by the constraint_type CASE in GetColumnsKeysDescribeSql, so
    /// key rows can be compared against them.
    /// </summary>
    public const string PRIMARY_KEY_TEXT = "PRIMARY KEY";
    public const string FOREIGN_KEY_TEXT = "FOREIGN KEY";
    public const string UNIQUE = "UNIQUE";
    /// <summary>
    /// Name that pg_encoding_to_char returns for UTF-8, comparable with the ENCODING column of the
    /// column query.
    /// </summary>
    public const string UNICODE = "UTF8";

    public const int SCHEMA_NAME_INDEX = 0;

    /// <summary>
    /// Positions of Name, Type and Comment in the GetAllTablesDescribeSql result; Type holds the
    /// one-character relkind.
    /// </summary>
    public const int TABLE_NAME_TABLES_INDEX = 0;
    public const int TABLE_TYPE_TABLES_INDEX = 1;
    public const int TABLE_COMMENT_TABLES_INDEX = 2;

    /// <summary>
    /// Positions in a GetAllTableColumnsDescribeSql row, in SELECT order. Position 15 exists only
    /// on 8.4 or later, because IsArrayType is appended only then.
    /// </summary>
    public const int TABLE_NAME_COLUMNSINFO_INDEX = 0;
    public const int COLUMN_NAME_COLUMNINFO_INDEX = 1;
    public const int COLUMN_ORDINAL_POSITION_INDEX = 2;
    public const int COLUMN_IS_NULLABLE_INDEX = 3;
    public const int COLUMN_DATA_TYPE_INDEX = 4;
    public const int COLUMN_LENGTH_INDEX = 5;
    public const int COLUMN_PRECISION_INDEX = 6;
    public const int COLUMN_SCALE_INDEX = 7;
    public const int COLUMN_DATATIME_PRECISION_INDEX = 8;
    public const int COLUMN_DEFAULT_INDEX = 9;
    public const int COLUMN_IS_UNIQUE_INDEX = 10;
    public const int COLUMN_COMMENT_INDEX = 11;
    public const int COLUMN_IS_IDENTITY_INDEX = 12;
    public const int COLUMN_ENCODING_COLUMNINFO_INDEX = 13;
    public const int COLUMN_IS_ENUM_TYPE_COLUMNINFO_INDEX = 14;
    public const int COLUMN_IS_ARRAY_TYPE_COLUMNINFO_INDEX = 15;
    /// <summary>
    /// The first four give positions of constraint, table, column and constraint type in
    /// GetColumnsKeysDescribeSql rows; the rest give positions in GetAllForeignKeysDescribeSql
    /// rows, where 9 and 10 (the conkey and confkey arrays) are selected only on 8.4 or later.
    /// </summary>
    public const int CONSTRAINT_NAME_INDEX = 0;
    public const int TABLE_NAME_KEYINFO_INDEX = 1;
    public const int COLUMN_NAME_KEYINFO_INDEX = 2;
    public const int CONSTRAINT_TYPE_INDEX = 3;
    public const int CONSTRAINT_NAME_FK_INDEX = 0;
    public const int TABLE_NAME_FK_INDEX = 2;
    public const int RELATION_CONSTRAIN_NAME_FK_INDEX = 3;
    public const int RELATION_TABLE_NAME_FK_INDEX = 5;
    public const int UPDATE_RULE_FK_INDEX = 6;
    public const int DELETE_RULE_FK_INDEX = 7;
    public const int RELATION_CONSTRAINT_TYPE_FK_INDEX = 8;
    public const int CONSTRAINT_KEY_INDEXES = 9;
    public const int REFERENCED_CONSTRAINT_KEY_INDEXES = 10;

    public const int ROUTINE_SCHEMA_NAME_ROUTINES_INDEX = 0;
    public const int ROUTINE_NAME_ROUTINES_INDEX = 1;
    public const int ROUTINE_OID_ROUTINES_INDEX = 2;
    public const int ROUTINE_RETURN_TYPE_ROUTINES_INDEX = 3;
    public const int ROUTINE_RETURN_TYPE_OID_ROUTINES_INDEX = 4;
    public const int ROUTINE_LANGUAGE_ROUTINES_INDEX = 5;
    public const int ROUTINE_ISRETURNSET_ROUTINES_INDEX = 6;
    public const int ROUTINE_COMMENT_ROUTINES_INDEX = 7;

    /// <summary>
    /// Dereferenced by every query that branches on version, so a null value raises
    /// NullReferenceException there.
    /// </summary>
    private Version serverVersion;

    public PgSqlMetaDataSyntax(Version serverVersion)
    {
      this.serverVersion = serverVersion;
    }

    #region IMetaDataSyntaxProvider Members

    /// <summary>
    /// The "%" template matches every name left after the system-schema exclusions.
    /// </summary>
    public string GetAllSchemaDescribeSql(string catalogName)
    {
      return GetSchemaDescribeSql(catalogName, "%");
    }

    /// <summary>
    /// schemaNameTemplate is a LIKE pattern: % stays a wildcard while FormatObjectNameLikePattern
    /// makes underscores literal, so "sales_%" matches "sales_eu" but not "salesxeu". Temporary,
    /// pg_-prefixed and information_schema namespaces are always excluded.
    /// </summary>
    public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
    {
      return @"SELECT 
          nsp.nspname
        FROM pg_namespace nsp
        WHERE
          nsp.nspname NOT IN ('information_schema') 
          AND 
          nsp.nspname NOT LIKE " + FormatObjectNameLikePattern("pg_temp_%%") + @" AND 
          nsp.nspname NOT LIKE " + FormatObjectNameLikePattern("pg_%") + @" AND 
          nsp.nspname LIKE " + FormatObjectNameLikePattern(schemaNameTemplate);
    }

    /// <summary>
    /// Lists the relations of one schema with relkind 'r', 's', 'v' or 'm' (tables, views and
    /// materialized views among them), each with its own comment. objsubid = 0 selects the comment
    /// on the relation rather than on one of its columns.
    /// </summary>
    public string GetAllTablesDescribeSql(string catalogName, string schemaName)
    {
      string tablesSql = @"SELECT
            relname as Name,
            relkind as Type,
            description as Comment
          FROM pg_class rel
            INNER JOIN pg_namespace ns ON relnamespace = ns.oid
            LEFT OUTER JOIN pg_description des ON des.objoid=rel.oid AND des.objsubid=0
            LEFT OUTER JOIN pg_constraint c ON c.conrelid=rel.oid AND c.contype='p'
          WHERE ((relkind = 'r') OR (relkind = 's') OR (relkind = 'v') OR (relkind = 'm'))  
            AND NOT ns.nspname LIKE " + FormatObjectNameLikePattern("pg_temp_%%") + @"
            AND NOT ns.nspname like " + FormatObjectNameLikePattern("pg_%") + @"
            AND NOT ns.nspname like " + FormatObjectNameLikePattern("information_schema") + @"
            AND ns.nspname::varchar = '{0}'";

      return string.Format(tablesSql, EscapeLiteral(schemaName));
    }

    public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
    {
      // A view's own attnotnull is not used. Instead, this subquery follows the view's rewrite
      // rule through pg_depend to the source table or view columns it reads. The view column is
      // reported nullable only when no same-named source column is marked NOT NULL, that is, when
      // the count is 0.
      string tableColumnsSql = @"SELECT 
          cl.relname as Table,
          att.attname AS Name,
          att.attnum as Position,
          CASE WHEN cl.relkind = 'v' THEN
            CASE WHEN 
                    (SELECT count(*) FROM pg_namespace nv, pg_class v, pg_depend dv, pg_depend dt, pg_class t, pg_namespace nt, pg_attribute a 
                     WHERE ((((((((((((((((nv.oid = v.relnamespace) AND (v.relkind = 'v'::""char"")) AND (v.oid = dv.refobjid)) AND (dv.refclassid = ('pg_class'::regclass)::oid)) AND (dv.classid = ('pg_rewrite'::regclass)::oid)) AND (dv.deptype = 'i'::""char"")) AND (dv.objid = dt.objid)) AND (dv.refobjid <> dt.refobjid)) AND (dt.classid = ('pg_rewrite'::regclass)::oid)) AND (dt.refclassid = ('pg_class'::regclass)::oid)) AND (dt.refobjid = t.oid)) AND (t.relnamespace = nt.oid)) AND ((t.relkind = 'r'::""char"") OR (t.relkind = 'v'::""char""))) AND (t.oid = a.attrelid)) AND (dt.refobjsubid = a.attnum))";
      // On 8.1 or later, the pg_has_role check is appended inside the subquery's WHERE group,
      // before the closing parenthesis added next. It limits the count to source relations whose
      // owning role includes the current user.
      if (serverVersion.Major > 8 || (serverVersion.Major == 8 && serverVersion.Minor >= 1))
      {
        tableColumnsSql += " AND pg_has_role(t.relowner, 'MEMBER'::text)";
      }
      // For Length, varchar(50) stores atttypmod 54, so the typmod > 0 branch yields 54 - 4 = 50,
      // while interval, time and timestamp types report -1. bpchar is renamed char. IsIdentity is
      // true when a sequence depends on the column. ENCODING is the encoding of the database named
      // by the catalog.
      tableColumnsSql += @")
AND  nv.nspname = na.nspname AND v.relname = cl.relname AND a.attname = att.attname AND a.attnotnull <> 'f') = 0
                 THEN  'true'
                 ELSE  'false' 
            END
          ELSE
               CASE WHEN att.attnotnull = 'f' THEN 'true' ELSE 'false' END 
          END as Nullable,
          CASE WHEN ty.typname = 'bpchar' THEN 'char'
               WHEN ty.typname = '_bpchar' THEN '_char' ELSE ty.typname END as TypeName,
          CASE WHEN ty.typname Like 'bit' OR ty.typname Like 'varbit' and att.atttypmod > 0 THEN att.atttypmod 
               WHEN ty.typname Like 'interval' OR ty.typname Like 'timestamp' OR ty.typname Like 'timestamptz' OR ty.typname Like 'time' OR ty.typname Like 'timetz' THEN -1
               WHEN att.atttypmod > 0 THEN att.atttypmod - 4 ELSE att.atttypmod END as Length,
--          (information_schema._pg_char_max_length(information_schema._pg_truetypid(att.*, ty.*), information_schema._pg_truetypmod(att.*, ty.*)))::information_schema.cardinal_number AS Length,
          (information_schema._pg_numeric_precision(information_schema._pg_truetypid(att.*, ty.*), information_schema._pg_truetypmod(att.*, ty.*)))::information_schema.cardinal_number AS Precision,
          (information_schema._pg_numeric_scale(information_schema._pg_truetypid(att.*, ty.*), information_schema._pg_truetypmod(att.*, ty.*)))::information_schema.cardinal_number AS Scale,
          (information_schema._pg_datetime_precision(information_schema._pg_truetypid(att.*, ty.*), information_schema._pg_truetypmod(att.*, ty.*)))::information_schema.cardinal_number AS DatetimePrecision,
          CAST(pg_get_expr(def.adbin, def.adrelid) AS varchar) as DefaultValue,
          'false' as IsUnique,
          description as Commment, 
          CASE WHEN cs.relname IS NULL THEN 'false' ELSE 'true' END as IsIdentity,
          pg_encoding_to_char(db.encoding) as ENCODING,
          CASE WHEN ty.typtype = 'e' THEN 'true' ELSE 'false' END as IsEnumType";
      // pg_type has typcategory only from 8.4, so older servers get rows without the IsArrayType
      // column.
      if (serverVersion.Major > 8 || (serverVersion.Major == 8 && serverVersion.Minor >= 4))
      {
        tableColumnsSql += @", 
                           CASE WHEN ty.typcategory = 'A' THEN 'true' ELSE 'false' END as IsArrayType";
      }

      // attnum > 0 skips system columns and attisdropped skips removed ones. Rows of all tables in
      // the schema are ordered by attnum alone, so columns of different tables interleave. {0} is
      // the escaped catalog name, used only for the encoding lookup; {1} is the schema.
      tableColumnsSql += @"
            FROM pg_attribute att
            JOIN pg_type ty ON ty.oid=atttypid
            JOIN pg_namespace tn ON tn.oid=ty.typnamespace
            JOIN pg_class cl ON cl.oid=attrelid AND ((cl.relkind = 'r') OR (cl.relkind = 's') OR (cl.relkind = 'v') OR (cl.relkind = 'm'))
            JOIN pg_namespace na ON na.oid=cl.relnamespace
            LEFT OUTER JOIN pg_attrdef def ON adrelid=attrelid AND adnum=attnum
            LEFT OUTER JOIN pg_description des ON des.objoid=attrelid AND des.objsubid=attnum
            LEFT OUTER JOIN (pg_depend JOIN pg_class cs ON objid=cs.oid AND cs.relkind='S') ON refobjid=attrelid AND refobjsubid=attnum
            LEFT JOIN pg_database db ON db.datname = '{0}'
          WHERE attnum > 0 
           AND attisdropped IS FALSE
           AND na.nspname = '{1}' 
          ORDER BY attnum";
      return string.Format(tableColumnsSql, EscapeLiteral(catalogName), EscapeLiteral(schemaName));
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
    /// Returns one row per constraint and column for each column in a primary key, unique or
    /// foreign key constraint of an ordinary table in the schema, with the column's position inside
    /// the key.
    /// </summary>
    public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
    {
      // Before 8.1, the key array is expanded by joining _pg_keypositions() and indexing conkey.
      // The later form uses _pg_expandarray, whose (x, n) pairs give the column number and its
      // position.
      if (serverVersion.Major < 8 || (serverVersion.Major == 8 && serverVersion.Minor < 1))
      {
        return string.Format(@"SELECT DISTINCT
       ss.conname AS constraint_name,
       ss.relname AS table_name,
       a.attname AS column_name,
       CASE ss.contype WHEN 'c'::""char"" THEN 'CHECK'::text WHEN 'f'::""char"" THEN 'FOREIGN KEY'::text WHEN 'p'::""char"" THEN 'PRIMARY KEY'::text WHEN 'u'::""char"" THEN 'UNIQUE'::text ELSE NULL::text END AS constraint_type,
       pos.n AS Position,
       ss.nr_nspname AS table_schema
         FROM pg_attribute a, (SELECT r.oid AS roid, r.relname, r.relowner, nc.nspname AS nc_nspname, nr.nspname AS nr_nspname, c.oid AS coid, c.conname, c.contype, c.confkey, c.confrelid, c.conkey FROM pg_namespace nr, pg_class r, pg_namespace nc, pg_constraint c WHERE ((((((nr.oid = r.relnamespace) AND (r.oid = c.conrelid)) AND (nc.oid = c.connamespace)) AND (c.contype = ANY (ARRAY['p'::""char"", 'u'::""char"", 'f'::""char""]))) AND (r.relkind = 'r'::""char"")) )) ss, information_schema._pg_keypositions() AS pos(n) WHERE ((((ss.roid = a.attrelid) AND (a.attnum = ss.conkey[pos.n])) AND (NOT a.attisdropped))) AND ss.nr_nspname = '{1}'
       ORDER BY Position", catalogName, EscapeLiteral(schemaName));
      }
      
      string getColumnsKeysSql = @"SELECT DISTINCT
       ss.conname AS constraint_name,
       ss.relname AS table_name,
       a.attname AS column_name,
       CASE ss.contype WHEN 'c'::""char"" THEN 'CHECK'::text WHEN 'f'::""char"" THEN 'FOREIGN KEY'::text WHEN 'p'::""char"" THEN 'PRIMARY KEY'::text WHEN 'u'::""char"" THEN 'UNIQUE'::text ELSE NULL::text END AS constraint_type,
       (ss.x).n AS Position,
       ss.nr_nspname AS table_schema
       FROM pg_attribute a, (SELECT r.oid AS roid, r.relname, r.relowner, nc.nspname AS nc_nspname, nr.nspname AS nr_nspname, c.oid AS coid, c.conname, c.contype, c.confkey, c.confrelid, information_schema._pg_expandarray(c.conkey) AS x FROM pg_namespace nr, pg_class r, pg_namespace nc, pg_constraint c WHERE ((((((nr.oid = r.relnamespace) AND (r.oid = c.conrelid)) AND (nc.oid = c.connamespace)) AND (c.contype = ANY (ARRAY['p'::""char"", 'u'::""char"", 'f'::""char""]))) AND (r.relkind = 'r'::""char"")) {2})) ss WHERE ((((ss.roid = a.attrelid) AND (a.attnum = (ss.x).x)) AND (NOT a.attisdropped))) AND ss.nr_nspname = '{1}'
       ORDER BY Position";

      // {2} adds the pg_is_other_temp_schema filter only on 8.4 or later, leaving out other
      // sessions' temporary schemas; older servers get an empty string. {0} receives the catalog
      // name, which the text does not use.
      return string.Format(
        getColumnsKeysSql,
        catalogName,
        EscapeLiteral(schemaName),
        (serverVersion.Major > 8 || (serverVersion.Major == 8 && serverVersion.Minor >= 4)) ? "AND (NOT pg_is_other_temp_schema(nr.oid))" : ""
      );
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Pairs each foreign key a with the primary key or unique constraint b on the referenced
    /// table. Only keys whose own schema and referenced schema are both the requested one are kept;
    /// cross-schema keys come from GetCrossSchemaRelationDescribeSql. UPDATE_RULE and DELETE_RULE
    /// hold single-letter action codes.
    /// </summary>
    public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      string getForeignSql = @"
SELECT
  a.conname as CONSTRAINT_NAME,
  ns.nspname as CONSTRAINT_SCHEMA,
  mycl.relname as TABLE_NAME, 
  b.conname as REFERENCED_CONSTRAINT_NAME,
  frns.nspname as REFERENCED_SCHEMA,
  frcl.relname as REFERENCED_TABLE_NAME,
  a.confupdtype as UPDATE_RULE,
  a.confdeltype as DELETE_RULE, 
  b.contype as REFERENCED_CONSTRAINT_TYPE";
      if (serverVersion.Major > 8 || (serverVersion.Major == 8 && serverVersion.Minor >= 4))
      {
        getForeignSql += @"
,
  a.conkey as CONSTRAINT_KEY_INDEXES,
  a.confkey as REFERENCED_CONSTRAINT_KEY_INDEXES";
      }

      getForeignSql += @"
FROM 
  pg_constraint a
INNER JOIN";

      // From 8.4, the key arrays are compared as sets. A confkey of {2,1} matches a conkey of
      // {1,2}, because containment holds and both lengths are 2; the exact equality in the else
      // branch does not pair them.
      if (serverVersion.Major > 8 || (serverVersion.Major == 8 && serverVersion.Minor >= 4))
      {
        getForeignSql += @"
  pg_constraint b ON (a.confrelid = b.conrelid AND a.confkey @> b.conkey AND array_length(a.confkey, 1) = array_length(b.conkey, 1))";
      }
      else
      {
        getForeignSql += @"
  pg_constraint b ON (a.confrelid = b.conrelid AND a.confkey = b.conkey)";
      }

      getForeignSql += @"
INNER JOIN 
  pg_namespace ns ON a.connamespace= ns.oid
INNER JOIN 
  pg_class mycl ON a.conrelid = mycl.oid
LEFT OUTER JOIN 
  pg_class frcl ON a.confrelid = frcl.oid 
INNER JOIN pg_namespace frns ON frcl.relnamespace= frns.oid
WHERE a.contype = 'f' 
  AND (b.contype = 'p' OR b.contype = 'u')
AND
  ns.nspname = frns.nspname
AND
  ns.nspname = '{1}'";
      return string.Format(getForeignSql, catalogName, EscapeLiteral(schemaName));
    }

    public string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    public string GetPackagesDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the routines of the schema except aggregates. prokind exists from version 11 and
    /// replaces proisagg, so the filter picks its column by major version. The escaped schema name
    /// fills {0}.
    /// </summary>
    public string GetRoutinesDescribeSql(string catalogName, string schemaName)
    {
      string getRoutinesSql = @"SELECT 
                      TYPNS.nspname AS Schema, 
                      pr.proname as Name,
                      pr.oid as OID,
                      TYP.typname as ReturnType, 
                      prorettype as ReturnTypeOid,
                      lanname as Language,
                      proretset as IsReturnSet,
                      description as Comment
                    FROM pg_proc pr
                      JOIN pg_namespace TYPNS ON TYPNS.oid = pr.pronamespace
                      JOIN pg_language LNG ON LNG.oid = prolang
                      LEFT OUTER JOIN pg_description des ON des.objoid = pr.oid
                      LEFT OUTER JOIN pg_type TYP ON TYP.oid = prorettype
                    WHERE " + (serverVersion.Major >= 11 ? "pr.prokind <> 'a'" : "proisagg = FALSE") + @" 
                     AND NOT TYPNS.nspname LIKE " + FormatObjectNameLikePattern("pg_temp_%%") + @"
                     AND NOT TYPNS.nspname like " + FormatObjectNameLikePattern("pg_%") + @"
                     AND NOT TYPNS.nspname like " + FormatObjectNameLikePattern("information_schema") + @"
                     AND TYPNS.nspname = '{0}'";

      return string.Format(getRoutinesSql, EscapeLiteral(schemaName));
    }

    /// <summary>
    /// Turns a name into a quoted LIKE literal in which underscores match only themselves and %
    /// stays a wildcard. On 8.1 or later, "pg_%" becomes E'pg\\_%', which the escape-string syntax
    /// reduces to one backslash; older servers get 'pg\_%'. objectName must not be null.
    /// </summary>
    private string FormatObjectNameLikePattern(string objectName)
    {
      if (serverVersion.Major > 8 || (serverVersion.Major == 8 && serverVersion.Minor >= 1))
      {
        return string.Format("E'{0}'", EscapeLiteral(objectName.Replace("_", "\\\\_")));
      }
      return string.Format("'{0}'", EscapeLiteral(objectName.Replace("_", "\\_")));
    }

    /// <summary>
    /// Doubles single quotes so the value can sit inside a '...' literal: sales'eu becomes
    /// sales''eu. Null stays null, which string.Format renders as empty text.
    /// </summary>
    private static string EscapeLiteral(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    public string GetParametersDescribeSql(string catalogName, string schemaName)
    {
      return string.Format(PARAMETERS_LIST, catalogName, EscapeLiteral(schemaName));
    }

    /// <summary>
    /// names goes in unchanged after "in", so the caller must pass a complete parenthesized list of
    /// quoted, already escaped literals, such as ('public', 'sales'). An empty list does not form
    /// valid SQL.
    /// </summary>
    public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
    {
      return string.Format(CROSS_SCHEMA_RELATIONS_FORMAT, catalogName, names);
    }

    #endregion
  }
}
