/*
 * Reads metadata from MySQL servers older than version 5, the ones for which the factory below
 * picks this class. It takes table names from one query, then runs one column query per table;
 * each result row carries Field, Type, Null, Key, Default and Extra fields. Each row becomes a
 * DbColumn: parseType splits the type text into name, length, precision and scale, and columns
 * whose Key contains PRI are passed to one primary key by a single shared name. Procedures,
 * functions, packages, constraint rows and foreign keys are not read: those overrides either do
 * nothing or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using EntityDeveloper.DbMetaData.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

namespace EntityDeveloper.DbMetaData.Specific
{
  class MySql3x_41MetaDataProvider : MySqlBaseMetaDataProvider
  {    
    private const string PRIMARY_KEY_NAME = "PrimaryKey";

    public MySql3x_41MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, bool tinyAsBoolean, bool binaryAsGuid)
      : base(serverInfo, connection, new MySql3x_41MetaDataSyntax(), tinyAsBoolean, binaryAsGuid)
    {
    }

    protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
    {
      // Adds no routines; it only sets the loaded flag when the schema is a LazyDbSchema.
      if (schema is LazyDbSchema) (schema as LazyDbSchema).LoadedProceduresAndFunctions = true;
    }

    protected override string GetSchemaName(IDataReader reader)
    {
      return reader.GetString(MySql3x_41MetaDataSyntax.SCHEMA_NAME_INDEX);
    }

    protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
    {
      string tableSchemaName = reader.GetString(MySql3x_41MetaDataSyntax.TABLE_NAME_TABLEINFO_INDEX);

      DbTable table = schema.AddNewTable();
      // The name comes from the same ordinal as in the tables query; the comment is always set
      // empty.
      table.Name = reader.GetString(MySql3x_41MetaDataSyntax.TABLE_NAME_TABLEINFO_INDEX);
      table.Comment = string.Empty;
      return table;
    }

    protected override void FillColumnsAndForeignKeys(DbSchema schema, Dictionary<string, DbTableBase> tables)
    {
      // One command is reused for every table, and each reader is disposed before the next
      // ExecuteReader, so only one reader is open on the connection at a time; no foreign keys are
      // filled here.
      IDbCommand cmd = Connection.CreateCommand();
      IDataReader reader;
      foreach (DbTableBase table in tables.Values)
      {
        cmd.CommandText = QueryTextProvider.GetOneTableColumnsDescribeSql(Database, schema.Name, table.Name);
        using (reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            FillColumnInfo(reader, table);
          }
        }
      }
    }

    protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
    {
      throw new NotSupportedException();
    }

    protected override DbColumn FillColumnInfo(IDataReader reader, DbTableBase table)
    {
      DbColumn column = table.AddNewColumn();
      column.Name = reader.GetString(reader.GetOrdinal("Field"));
      // For decimal(10,2) unsigned, the server type becomes decimal with precision 10 and scale 2,
      // provided IsNumeric accepts decimal.
      MySql3_41ParsedDataType parsedType = parseType(reader.GetString(reader.GetOrdinal("Type")));
      column.ServerDataType = parsedType.ServerType;
      column.MaxLength = parsedType.Length;
      column.Precision = parsedType.Precision;
      column.Scale = parsedType.Scale;
      // Signedness is taken case-insensitively from the raw type text, not from the parsed parts.
      column.IsUnsigned = Regex.IsMatch(reader.GetString(reader.GetOrdinal("Type")), "unsigned", RegexOptions.IgnoreCase);
      column.DataType = GetTypeFromServerType(column.ServerDataType, column.MaxLength, column.Precision, column.Scale, column.IsUnsigned);
      int defaultValueOrdinal = reader.GetOrdinal("Default");
      // Defaults are read only for tables; view columns get no default set here.
      if (table is DbTable)
      {
        column.DefaultValue = reader.IsDBNull(defaultValueOrdinal) ? null : reader.GetString(defaultValueOrdinal);
        if(column.DataType==typeof(string) && column.DefaultValue != null)
        {
          // A text default such as abc is stored quoted as 'abc'; a null default stays null.
          column.DefaultValue = "'"+column.DefaultValue+"'";
        }
      }
      column.Nullable = ConvertToBool(reader.GetString(reader.GetOrdinal("Null")));
      column.IsIdentity = Regex.IsMatch(reader.GetString(reader.GetOrdinal("Extra")), "auto_increment", RegexOptions.IgnoreCase);
      
      // The row carries nothing for these properties, so they are set to fixed values.
      column.IsExpression = false;
      column.Unicode = false;
      column.Collation = string.Empty;
      column.Comment = string.Empty;
      column.IsRowVersion = false;
      column.IsReadOnly = false;
      column.IsLong = ServerInfo.GetIsLong(column.ServerDataType);

      string key = reader.GetString(reader.GetOrdinal("Key"));
      // Key is matched as a substring: UNI marks the column unique, and PRI passes the column to
      // CreateOrUpdatePrimayKey under the same name, PrimaryKey, each time.
      column.IsUnique = Regex.IsMatch(key, "UNI", RegexOptions.IgnoreCase);
      if(Regex.IsMatch(key, "PRI", RegexOptions.IgnoreCase)) {
        CreateOrUpdatePrimayKey(PRIMARY_KEY_NAME, column);
      }
      return column;
    }

    protected override ConstraintRecordData GetConstraintData(IDataReader reader)
    {
      throw new NotSupportedException();
    }

    protected override ConstraintType GetConstraintType(string type)
    {
      return ConstraintType.Unknown;
    }

    protected override void FillForeignKey(IDataReader reader, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints)
    {
      throw new NotSupportedException();
    }

    protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
    {
      throw new NotSupportedException();
    }

    private MySql3_41ParsedDataType parseType(string serverTypeText)
    {
      MySql3_41ParsedDataType parsedType = new MySql3_41ParsedDataType();
      // typeName takes everything before the first '(', followed by optional '(length' or
      // '(length,scale' groups; plain text gives typeName text and empty groups.
      string typeRegex = @"(?<typeName>[^\(]+)(\((?<length>\d+)(,(?<scale>\d+))?\))?";
      Match m = Regex.Match(serverTypeText, typeRegex);
      parsedType.ServerType = m.Groups["typeName"].Value;
      bool isNumeric = IsNumeric(parsedType.ServerType);
      int length;
      // Numeric types store the first number as precision and the second as scale; other types
      // store it as length. A missing number fails TryParse and becomes -1, so varchar(45) gives
      // length 45, and int(11) gives precision 11 and scale -1 if IsNumeric accepts int.
      if(isNumeric)
      {
        bool success = Int32.TryParse(m.Groups["length"].Value, out length);
        if (!success) parsedType.Precision = -1;
        else parsedType.Precision = length;
        success = Int32.TryParse(m.Groups["scale"].Value, out length);
        if (!success) parsedType.Scale = -1;
        else parsedType.Scale = length;
      }
      else
      {
        bool success = Int32.TryParse(m.Groups["length"].Value, out length);
        if (!success) parsedType.Length = -1;
        else parsedType.Length = length;
      }
      return parsedType;
    }
  }
}
