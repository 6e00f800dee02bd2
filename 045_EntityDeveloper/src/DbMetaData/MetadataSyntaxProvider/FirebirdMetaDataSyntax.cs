/*
 * Supplies the SQL that reads Firebird metadata from the RDB$ system tables. Each query is paired
 * with index constants that give the position of each result column, so readers can fetch fields
 * by ordinal. Catalog and schema arguments are ignored and the queries cover the whole database;
 * only the single-table column query uses an argument, escaped through EscapeLiteral. The columns
 * query is a format string whose {0} slot receives either nothing or an extra AND condition.
 * Schema, view listing, per-table key and foreign key, package and cross-schema requests throw
 * NotSupportedException.
 */
using System;
using System.Data.OleDb;

namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  internal class FirebirdMetaDataSyntax : IMetaDataSyntaxProvider
  {    
    #region Tables
    /// <summary>
    /// RDB$SYSTEM_FLAG = 0 leaves out system relations. Views also live in RDB$RELATIONS; they are
    /// told apart by having view source, which is reported as the text 'true' or 'false'.
    /// </summary>
    private const string TABLES_VIEWS_SQL_FORMAT = @"SELECT 
       RDB$RELATIONS.RDB$RELATION_NAME,
       RDB$RELATIONS.RDB$DESCRIPTION,
       CASE WHEN RDB$RELATIONS.RDB$VIEW_SOURCE IS NOT NULL THEN 'true' ELSE 'false' END As IsView
FROM RDB$RELATIONS
WHERE 
   (
      (RDB$RELATIONS.RDB$SYSTEM_FLAG = 0)
   )";
    public const int TABLE_NAME_TABLEINFO_INDEX = 0;
    public const int TABLE_COMMENT_TABLEINFO_INDEX = 1;
    public const int TABLE_TYPE_TABLEINFO_INDEX = 2;
  
    #endregion

    #region Columns
    /// <summary>
    /// The dimensions join gives one row per array dimension, and bounds are kept only for
    /// one-dimensional arrays. A two-dimensional field therefore yields two rows with null bounds,
    /// and DISTINCT merges them into one. Collations are matched on both collation id and character
    /// set id because a collation id alone repeats across character sets. ORDER BY 1, 3 sorts by
    /// relation name, then field position.
    /// </summary>
    private const string GET_COLUMNS_SQL_FORMAT = @"SELECT DISTINCT 
       RDB$RELATION_FIELDS.RDB$RELATION_NAME,
       RDB$RELATION_FIELDS.RDB$FIELD_NAME,
       RDB$RELATION_FIELDS.RDB$FIELD_POSITION,
       RDB$RELATION_FIELDS.RDB$NULL_FLAG,
       RDB$FIELDS.RDB$FIELD_TYPE,
       RDB$FIELDS.RDB$FIELD_SUB_TYPE,
       RDB$FIELDS.RDB$FIELD_PRECISION,
       RDB$FIELDS.RDB$FIELD_SCALE,
       RDB$FIELDS.RDB$CHARACTER_LENGTH,
       cset.RDB$CHARACTER_SET_NAME AS CHARSET,
       coll.RDB$COLLATION_NAME,
       CASE WHEN (RDB$FIELDS.RDB$COMPUTED_SOURCE IS NOT NULL) OR (RDB$FIELDS.RDB$COMPUTED_BLR IS NOT NULL) THEN 'true' ELSE 'false' END AS IsComputed,
       RDB$RELATION_FIELDS.RDB$DEFAULT_SOURCE,
       RDB$RELATION_FIELDS.RDB$DESCRIPTION,
       CASE WHEN RDB$FIELDS.RDB$DIMENSIONS = 1 THEN  dim.RDB$LOWER_BOUND ELSE NULL END AS ARRAY_LOWER_BOUND,
       CASE WHEN RDB$FIELDS.RDB$DIMENSIONS = 1 THEN  dim.RDB$UPPER_BOUND ELSE NULL END AS ARRAY_UPPER_BOUND
FROM RDB$RELATION_FIELDS
  INNER JOIN RDB$FIELDS ON 
        (RDB$RELATION_FIELDS.RDB$FIELD_SOURCE = 
                               RDB$FIELDS.RDB$FIELD_NAME)
  LEFT JOIN RDB$FIELD_DIMENSIONS dim ON dim.RDB$FIELD_NAME = RDB$RELATION_FIELDS.RDB$FIELD_SOURCE
  LEFT JOIN RDB$COLLATIONS coll ON coll.RDB$COLLATION_ID = RDB$FIELDS.RDB$COLLATION_ID AND coll.RDB$CHARACTER_SET_ID = RDB$FIELDS.RDB$CHARACTER_SET_ID
  LEFT JOIN RDB$CHARACTER_SETS cset ON cset.RDB$CHARACTER_SET_ID = RDB$FIELDS.RDB$CHARACTER_SET_ID
  WHERE RDB$RELATION_FIELDS.RDB$SYSTEM_FLAG = 0 {0}
  ORDER BY 1, 3";
    public const int TABLE_NAME_COLUMNSINFO_INDEX = 0;
    public const int COLUMN_NAME_COLUMNINFO_INDEX = 1;
    public const int COLUMN_ORDINAL_POSITION_INDEX = 2;
    /// <summary>
    /// RDB$NULL_FLAG is set for NOT NULL columns and reads null for nullable ones.
    /// </summary>
    public const int COLUMN_IS_NOT_NULL_INDEX = 3;
    public const int COLUMN_DATA_TYPE_INDEX = 4;
    public const int COLUMN_SUBTYPE_TYPE_INDEX = 5;
    public const int COLUMN_PRECISION_INDEX = 6;
    public const int COLUMN_SCALE_INDEX = 7;
    public const int COLUMN_LENGTH_INDEX = 8;
    public const int COLUMN_CHARACTER_SET_INDEX = 9;
    public const int COLUMN_COLLATION_NAME_INDEX = 10;
    /// <summary>
    /// IsComputed arrives as the string 'true' or 'false', not as a number.
    /// </summary>
    public const int COLUMN_COMPUTED_INDEX = 11;
    public const int COLUMN_DEFAULT_INDEX = 12;
    public const int COLUMN_COMMENT_INDEX = 13;
    public const int COLUMN_ARRAY_LOWER_BOUND = 14;
    public const int COLUMN_ARRAY_UPPER_BOUND = 15;
  
    #endregion

    #region Column Keys
   
    /// <summary>
    /// Key columns are found through the index that backs each constraint. The WHERE on the
    /// constraint type also drops segments of indexes that back no constraint. Types come back as
    /// the full words PRIMARY KEY, UNIQUE and FOREIGN KEY. Rows are sorted by constraint name, then
    /// segment position, so each key's columns appear in key order.
    /// </summary>
    private const string COLUMNS_KEYS_SQL_FORMAT = @"SELECT 
       RDB$RELATION_CONSTRAINTS.RDB$CONSTRAINT_NAME,
       RDB$RELATION_CONSTRAINTS.RDB$RELATION_NAME,
       RDB$INDEX_SEGMENTS.RDB$FIELD_NAME AS FIELD_NAME,
       RDB$RELATION_CONSTRAINTS.RDB$CONSTRAINT_TYPE
FROM RDB$INDEX_SEGMENTS
LEFT JOIN RDB$INDICES ON RDB$INDICES.RDB$INDEX_NAME = RDB$INDEX_SEGMENTS.RDB$INDEX_NAME
LEFT JOIN RDB$RELATION_CONSTRAINTS ON RDB$RELATION_CONSTRAINTS.RDB$INDEX_NAME = RDB$INDEX_SEGMENTS.RDB$INDEX_NAME
WHERE (RDB$RELATION_CONSTRAINTS.RDB$CONSTRAINT_TYPE = 'PRIMARY KEY' OR RDB$RELATION_CONSTRAINTS.RDB$CONSTRAINT_TYPE = 'UNIQUE' OR RDB$RELATION_CONSTRAINTS.RDB$CONSTRAINT_TYPE = 'FOREIGN KEY')
ORDER BY 1, RDB$INDEX_SEGMENTS.RDB$FIELD_POSITION";
    public const int CONSTRAINT_NAME_INDEX = 0;
    public const int TABLE_NAME_KEYINFO_INDEX = 1;
    public const int COLUMN_NAME_KEYINFO_INDEX = 2;
    public const int CONSTRAINT_TYPE_INDEX = 3;
   
    #endregion
    
    #region Foreign Keys
    /// <summary>
    /// Returns only names and rules: the foreign key's name and the name of the primary or unique
    /// constraint it references. The tables and columns of both sides can be found by matching
    /// these names with CONSTRAINT_NAME in the keys query.
    /// </summary>
    private const string FOREIGN_KEYS_FORMAT = @"SELECT 
RDB$CONSTRAINT_NAME,
RDB$CONST_NAME_UQ,
RDB$UPDATE_RULE,
RDB$DELETE_RULE
FROM RDB$REF_CONSTRAINTS";
    public const int CONSTRAINT_NAME_FK_INDEX = 0;    
    public const int RELATION_CONSTRAIN_NAME_FK_INDEX = 1;    
    public const int UPDATE_RULE_FK_INDEX = 2;
    public const int DELETE_RULE_FK_INDEX = 3;
    #endregion
    
    #region Routines
    /// <summary>
    /// Lists stored procedures that are not system ones. RDB$PROCEDURE_OUTPUTS is the number of
    /// output parameters.
    /// </summary>
    private const string ROUTINES_LIST = @"SELECT 
       RDB$PROCEDURES.RDB$PROCEDURE_NAME,
       RDB$PROCEDURES.RDB$PROCEDURE_OUTPUTS,
       RDB$PROCEDURES.RDB$DESCRIPTION
       --RDB$PROCEDURES.RDB$PROCEDURE_TYPE
FROM RDB$PROCEDURES
WHERE RDB$PROCEDURES.RDB$SYSTEM_FLAG = 0";
    public const int PROCEDURE_NAME_ROUTINES_INDEX = 0;
    public const int PROCEDURE_OUTPUTS_ROUTINES_INDEX = 1;
    public const int PROCEDURE_DESCRIPTION_ROUTINES_INDEX = 2;
    public const int PROCEDURE_TYPE_ROUTINES_INDEX = 3;
    #endregion
    
    #region Parameters
    /// <summary>
    /// RDB$FIELDS is inner-joined on each parameter's field source, so a procedure with no
    /// parameters yields no row. The RDB$TYPES join is limited to rows that describe
    /// RDB$FIELD_TYPE, and DISTINCT merges repeats such as those from multi-row array dimensions.
    /// Input and output parameters are numbered separately from 0, so ordering by number
    /// interleaves them, e.g. input 0, output 0, input 1.
    /// </summary>
    private const string PARAMETERS_LIST = @"SELECT DISTINCT RDB$PROCEDURES.RDB$PROCEDURE_NAME,
       RDB$PROCEDURE_PARAMETERS.RDB$PARAMETER_NAME,
       RDB$PROCEDURE_PARAMETERS.RDB$PARAMETER_NUMBER,
       RDB$PROCEDURE_PARAMETERS.RDB$PARAMETER_TYPE,
       RDB$FIELDS.RDB$NULL_FLAG,
       RDB$FIELDS.RDB$FIELD_TYPE,
       RDB$FIELDS.RDB$FIELD_SUB_TYPE,
       RDB$FIELDS.RDB$FIELD_PRECISION,
       RDB$FIELDS.RDB$FIELD_SCALE,
       RDB$FIELDS.RDB$CHARACTER_LENGTH,
--       cset.RDB$CHARACTER_SET_NAME AS CHARSET,
       CASE WHEN RDB$FIELDS.RDB$DIMENSIONS = 1 THEN  dim.RDB$LOWER_BOUND ELSE NULL END AS ARRAY_LOWER_BOUND,
       CASE WHEN RDB$FIELDS.RDB$DIMENSIONS = 1 THEN  dim.RDB$UPPER_BOUND ELSE NULL END AS ARRAY_UPPER_BOUND,
       RDB$PROCEDURE_PARAMETERS.RDB$DESCRIPTION
FROM RDB$PROCEDURES
   LEFT OUTER JOIN RDB$PROCEDURE_PARAMETERS ON 
            (RDB$PROCEDURES.RDB$PROCEDURE_NAME = 
              RDB$PROCEDURE_PARAMETERS.RDB$PROCEDURE_NAME)
   INNER JOIN RDB$FIELDS ON 
          (RDB$PROCEDURE_PARAMETERS.RDB$FIELD_SOURCE =
                                RDB$FIELDS.RDB$FIELD_NAME)
   INNER JOIN RDB$TYPES ON (RDB$FIELDS.RDB$FIELD_TYPE = 
                                       RDB$TYPES.RDB$TYPE)
  LEFT JOIN RDB$FIELD_DIMENSIONS dim ON dim.RDB$FIELD_NAME = RDB$PROCEDURE_PARAMETERS.RDB$FIELD_SOURCE
  --LEFT JOIN RDB$CHARACTER_SETS cset ON cset.RDB$CHARACTER_SET_ID = RDB$FIELDS.RDB$CHARACTER_SET_ID
                                       
WHERE (((RDB$PROCEDURES.RDB$SYSTEM_FLAG = 0) OR (RDB$PROCEDURES.RDB$SYSTEM_FLAG IS NULL)) AND (RDB$TYPES.RDB$FIELD_NAME = 'RDB$FIELD_TYPE'))
ORDER BY RDB$PROCEDURES.RDB$PROCEDURE_NAME,RDB$PROCEDURE_PARAMETERS.RDB$PARAMETER_NUMBER";
    public const int PROCEDURE_NAME_PARAMETERS_INDEX = 0;
    public const int PARAMETER_NAME_PARAMETERS_INDEX = 1;
    public const int POSITION_PARAMETERS_INDEX = 2;
    /// <summary>
    /// Holds RDB$PARAMETER_TYPE: 0 for input, 1 for output.
    /// </summary>
    public const int DIRECTION_PARAMETERS_INDEX = 3;
    public const int PARAMETER_IS_NOT_NULL_PARAMETERS_INDEX = 4;
    public const int PARAMETER_DATA_TYPE_PARAMETERS_INDEX = 5;
    public const int PARAMETER_SUBTYPE_TYPE_PARAMETERS_INDEX = 6;    
    public const int PARAMETER_PRECISION_PARAMETERS_INDEX = 7;
    public const int PARAMETER_SCALE_PARAMETERS_INDEX = 8;
    public const int PARAMETER_LENGTH_PARAMETERS_INDEX = 9;
    public const int PARAMETER_ARRAY_LOWER_BOUND_PARAMETERS_INDEX = 10;
    public const int PARAMETER_ARRAY_UPPER_BOUND_PARAMETERS_INDEX = 11;    
    public const int PARAMETER_COMMENT_PARAMETERS_INDEX = 12;
    #endregion

    /// <summary>
    /// Doubles single quotes so the table name stays inside its quoted literal, e.g. it's becomes
    /// it''s. A null passes through, and string.Format writes it as empty.
    /// </summary>
    private static string EscapeLiteral(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    #region Interface implementation
    public string GetAllSchemaDescribeSql(string catalogName)
    {
      throw new NotSupportedException();
    }

    public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
    {
      throw new NotSupportedException();
    }

    public string GetAllTablesDescribeSql(string catalogName, string schemaName)
    {
      return TABLES_VIEWS_SQL_FORMAT;
    }


    public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
    {
      // An empty filter leaves only the system-flag condition, so the columns of all user tables
      // and views are returned.
      return string.Format(GET_COLUMNS_SQL_FORMAT, "");
    }

    public string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName)
    {
      // The filter brings its own leading space and AND, so it follows the system-flag condition
      // directly. For example, table ORDERS adds AND RDB$RELATION_FIELDS.RDB$RELATION_NAME =
      // 'ORDERS'.
      return string.Format(GET_COLUMNS_SQL_FORMAT, string.Format(" AND RDB$RELATION_FIELDS.RDB$RELATION_NAME = '{0}'", EscapeLiteral(tableName)));      
    }

    public string GetViewDescribeSql(string catalogName, string schemaName)
    {
      throw new NotSupportedException();
    }

    public string GetViewColumnsDescribeSql(string catalogName, string schemaName)
    {
      // Views are relations too, so the all-columns query already includes their columns. They can
      // be told apart through IsView in the tables query.
      return string.Format(GET_COLUMNS_SQL_FORMAT, "");      
    }

    public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
    {
      return COLUMNS_KEYS_SQL_FORMAT;
    }

    public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
    {
      throw new NotSupportedException();
    }

    public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
    {
      return FOREIGN_KEYS_FORMAT;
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
      return ROUTINES_LIST;
    }

    public string GetParametersDescribeSql(string catalogName, string schemaName)
    {
      return PARAMETERS_LIST;
    }

    public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
    {
      throw new NotSupportedException();
    }
    #endregion
  }
}
