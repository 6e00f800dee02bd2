/*
 * Turns metadata reader rows into tables, columns, constraint records and foreign keys for the
 * MetaDataProvider base, with query text from CloudMetaDataSyntax. It reports an empty current
 * catalog and schema. It throws NotSupportedException for schema names and packages and loads no
 * routines. Foreign keys are built by looking up both constraints by name in the dictionary passed
 * in, then pairing their column lists by position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using EntityDeveloper.DbMetaData.Data;

using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

using DbProvider = System.Data.Common.DbProviderFactory;

namespace EntityDeveloper.DbMetaData.Specific
{
  internal class CloudMetaDataProvider : MetaDataProvider
  {
    public CloudMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection)
      : base(serverInfo, connection, new CloudMetaDataSyntax()) { }
    
    public override string GetCurrentCatalog()
    {
      return "";
    }

    public override string GetCurrentSchema()
    {
      return "";
    }
    
    protected override string GetSchemaName(IDataReader reader)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Column 0 of each row supplies the table name, and every row yields a new table from
    /// schema.AddNewTable.
    /// </summary>
    protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
    {
      string viewType = "VIEW";
      bool isView = string.Compare(reader.GetString(1), viewType) == 0;
      DbTableBase table = schema.AddNewTable();
      table.Name = reader.GetString(0);
      return table;
    }

    /// <summary>
    /// Column 0 holds the table name. A row whose name is not a key of tables returns null and
    /// creates no column.
    /// </summary>
    protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
    {
      string name = reader.GetString(0);
      if (!tables.ContainsKey(name))
        return null;
      DbTableBase table = tables[GetTableId(name)];
      return FillColumnInfo(reader, table);
    }

    /// <summary>
    /// Query fields must return: 
    /// Table Name(0), 
    /// Column Name(1), 
    /// Nullable(3), 
    /// Data type(4), 
    /// Max Length(5)
    /// Precision(6), 
    /// Scale(7),
    /// Unicode(8),
    /// Default Value(10)
    /// Identity column(11)
    /// IsComputed(12)
    /// IsReadOnly(13)
    /// </summary>
    protected override DbColumn FillColumnInfo(IDataReader reader, DbTableBase table)
    {
      DbColumn item = table.AddNewColumn();
      item.Name = reader.GetString(1);
      item.ServerDataType = !reader.IsDBNull(4) ? reader.GetString(4) : string.Empty;
      // A null length becomes -1. Precision and scale below use the same -1 sentinel, and all
      // three are passed to GetTypeFromServerType.
      item.MaxLength = !reader.IsDBNull(5) ? reader.GetInt32(5) : -1;
      item.DefaultValue = !reader.IsDBNull(10) ? reader.GetString(10) : null;
      // Null or empty defaults skip EndsTrim, so a null default stays null.
      if (!string.IsNullOrEmpty(item.DefaultValue))
      {
        item.DefaultValue = EndsTrim(item.DefaultValue, "(", ")", true);
      }

      // The flags are read through ToString, so a DBNull cell becomes "" and ConvertToBool maps it
      // to false; the column need not be a string type.
      item.IsIdentity = ConvertToBool(reader[11].ToString());
      item.Nullable = ConvertToBool(reader[3].ToString());
      item.IsExpression = ConvertToBool(reader[12].ToString());
      item.IsReadOnly = ConvertToBool(reader[13].ToString());

      item.IsUnsigned = false;
      item.IsLong = ServerInfo.GetIsLong(item.ServerDataType);

      // Precision is read with GetByte, so the reader must hand back a byte-compatible value
      // there, while scale uses GetInt32.
      item.Precision = !reader.IsDBNull(6) ? reader.GetByte(6) : -1;
      item.Scale = !reader.IsDBNull(7) ? reader.GetInt32(7) : -1;
      // This has to come after MaxLength, Precision and Scale are assigned, because their values
      // are its inputs.
      item.DataType = GetTypeFromServerType(item.ServerDataType, item.MaxLength, item.Precision, item.Scale, false);
      // Convert.ToString turns DBNull into "", and the compare is case-sensitive, so only the
      // exact text "UNICODE" sets Unicode.
      item.Unicode = String.Compare(Convert.ToString(reader[8]), "UNICODE") == 0;
      item.IsRowVersion = false;
      return item;
    }

    protected override EntityDeveloper.DbMetaData.Data.ConstraintRecordData GetConstraintData(IDataReader reader)
    {
      // Column 0 is the constraint name, 1 its table, 2 a column and 3 the type text of the form
      // GetConstraintType classifies.
      ConstraintRecordData PKData = new ConstraintRecordData();
      PKData.TableName = reader.GetString(1);
      PKData.ColumnName = reader.GetString(2);
      PKData.Type = reader.GetString(3);
      PKData.Name = reader.GetString(0);
      return PKData;
    }

    /// <summary>
    /// FK constraint name(0)
    /// Referenced constraint name(1)
    /// Update action(2)
    /// Delete action(3)
    /// </summary>
    protected override void FillForeignKey(
      IDataReader reader,
      Dictionary<string, DbTableBase> tables,
      Dictionary<int, ConstraintInfo> constraints)
    {
      string fkName = reader.GetString(0);
      string refName = reader.GetString(1);

      // The delete action comes from column 3 and the update action from column 2. Nulls become
      // empty strings before GetChangeAction maps them.
      string deleteAction = reader.IsDBNull(3) ? string.Empty : reader.GetString(3);
      string updateAction = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);

      ConstraintInfo fk;
      ConstraintInfo parent;
      int fkId;
      int pId;
      // An id lookup or the dictionary indexer can throw, for example KeyNotFoundException when a
      // constraint was not loaded. Any such failure drops just this foreign key rather than ending
      // the load.
      try
      {
        fkId = GetConstraintId(fkName);
        pId = GetConstraintId(refName);
        fk = constraints[fkId];
        parent = constraints[pId];
      }
      catch (Exception)
      {
        return;
      }
      // The as-cast yields null when the owning entry is not a DbTable, and the key is then
      // skipped.
      DbTable table = tables[GetTableId(fk.TableName)] as DbTable;
      if (table == null)
        return;
      DbForeignKey foreignKey = table.AddNewForeignKey();
      foreignKey.Name = fkName;
      foreignKey.ReferencedTable = tables[GetTableId(parent.TableName)] as DbTable;
      foreignKey.DeleteAction = GetChangeAction(deleteAction);
      foreignKey.UpdateAction = GetChangeAction(updateAction);

      // Columns are paired by index, so both constraints must list columns in matching order. For
      // example, an FK on (A,B) referencing a key on (X,Y) maps A to X and B to Y.
      for (int i = 0; i < fk.Columns.Count; i++)
      {
        foreignKey.Columns.Add(fk.Columns[i]);
        foreignKey.ReferencedColumns.Add(parent.Columns[i]);
      }
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so any other text, including "primary key" in lower
    /// case, gives Unknown.
    /// </summary>
    protected override ConstraintType GetConstraintType(string type)
    {
      switch (type)
      {
        case "PRIMARY KEY":
          return ConstraintType.PrimaryKey;
        case "UNIQUE":
          return ConstraintType.Unique;
        default:
          return ConstraintType.Unknown;
      }
    }

    /// <summary>
    /// ToLowerInvariant makes the match case-insensitive. "Yes", "1" and "TRUE" give true, while
    /// "no", "0" and "" give false.
    /// </summary>
    private bool ConvertToBool(string val)
    {
      switch (val.ToLowerInvariant())
      {
        case "yes":
        case "1":
        case "true":
          return true;
        default:
          return false;
      }
    }

    protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// The body is empty, so the schema gets no procedures or functions.
    /// </summary>
    protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
    {
    }

    /// <summary>
    /// Returns null rather than an empty list, so callers must test for null.
    /// </summary>
    protected override List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
    {
      return null;
    }
  }
}
