/*
 * Extends the MySQL 5.0 reader: key rows with no referenced table and no known constraint type are
 * dropped, non-unique secondary indexes are added as INDEX entries, and the filled constraint map
 * is returned. FillForeignKey then builds each foreign key from two entries of a constraint map
 * keyed the same way, the foreign key itself and the referenced primary key, pairing their columns
 * by position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

namespace EntityDeveloper.DbMetaData.Specific
{
  class MySql51MetaDataProvider : MySql50MetaDataProvider
  {
    public MySql51MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, bool tinyAsBoolean, bool binaryAsGuid)
			: base(serverInfo, connection, new MySql51MetaDataSyntax(), tinyAsBoolean, binaryAsGuid)
    {
    }

    public MySql51MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, IMetaDataSyntaxProvider syntaxProvider, bool tinyAsBoolean, bool binaryAsGuid)
			: base(serverInfo, connection, syntaxProvider, tinyAsBoolean, binaryAsGuid)
    {
    }
    
    /// <summary>
    /// Unlike the base version, a row with a null referenced table and no entry in the type map
    /// gives null; a non-null column 3 still marks a foreign key.
    /// </summary>
    protected new ConstraintRecordData GetConstraintData(IDataReader reader, Dictionary<int, string>constraintTypes)
    {
			var constarintRecord = GetConstraintData(reader);

			if (!reader.IsDBNull(3))
      {
        constarintRecord.Type = "FOREIGN KEY";
      }
      else
      {
        int constraintId = GetConstraintId(constarintRecord.TableName, constarintRecord.Name, "");
        if (constraintTypes.ContainsKey(constraintId))
          constarintRecord.Type = constraintTypes[constraintId];
        else
          return null;
      }
      
      return constarintRecord;
    }

		/// <summary>
		/// Reads only name, table and column from ordinals 0 to 2; referenced table and column are
		/// not part of the record here.
		/// </summary>
		protected override ConstraintRecordData GetConstraintData(IDataReader reader)
		{
			 return new ConstraintRecordData()
					{ 
						TableName = reader.GetString(1),
						ColumnName = reader.GetString(2),
						Name = reader.GetString(0),
					};
		}
    
    protected override Dictionary<int, ConstraintInfo> ProcessColumnKeys(DbSchema schema, Dictionary<int, DbColumn> columns)
    {
      Dictionary<int, string> constraintTypes = GetConstraintTypes(schema);
      var constraints = new Dictionary<int, ConstraintInfo>();
      
      IDbCommand command = Connection.CreateCommand();
      command.CommandText = QueryTextProvider.GetColumnsKeysDescribeSql(Database, schema.Name);

      using (IDataReader reader = command.ExecuteReader())
      {
        while (reader.Read())
        {
					// Null records are dropped, so only rows typed by the map or marked as foreign
					// reach ProcessConstraint.
					ConstraintRecordData constraintRecord = GetConstraintData(reader, constraintTypes);
          if (constraintRecord != null)
            ProcessConstraint(constraintRecord, columns, constraints);
        }

        // Keys are created only for this first pass; the INDEX entries added below are only
        // returned.
        foreach (ConstraintInfo constraint in constraints.Values)
          CreateTableKey(constraint);
      }

      //define index keys

      command.CommandText = string.Format(
      "SELECT INDEX_NAME, TABLE_NAME, COLUMN_NAME, NULL, NULL from INFORMATION_SCHEMA.STATISTICS \r\n where INDEX_SCHEMA = '{0}' AND INDEX_NAME <> 'PRIMARY' AND NON_UNIQUE = 1 ORDER BY table_name, index_name, seq_in_index",
      schema.Name.Replace("\\", "\\\\").Replace("'", "''"));
      // Reads non-unique indexes other than PRIMARY, ordered by table, index and position so
      // columns are appended in index order; the schema name has backslashes and single quotes
      // doubled for the string literal. Selecting NULL as columns 3 and 4 makes GetConstraintData
      // look each name up in the type map.
      using (IDataReader reader = command.ExecuteReader())
      {
        while (reader.Read())
        {
          ConstraintRecordData constraintRecord = GetConstraintData(reader, constraintTypes);
          // Rows whose table$name already has a known constraint type are skipped; the others
          // become INDEX entries keyed with type INDEX, which GetConstraintType maps to Unknown.
          // Columns not in the columns map are dropped.
          if (constraintRecord == null || constraintRecord.Type == "INDEX")
          {
            // Types does not matter for this provider.
            constraintRecord = new ConstraintRecordData();
            constraintRecord.Name = reader.GetString(0);
            constraintRecord.TableName = reader.GetString(1);
            constraintRecord.ColumnName = reader.GetString(2);
            constraintRecord.Type = "INDEX";

            int columnId = GetColumnId(constraintRecord.TableName, constraintRecord.ColumnName);
            DbColumn column;
            if (columns.TryGetValue(columnId, out column))
            {             
              int constraintId = GetConstraintId(constraintRecord);

              ConstraintInfo constraintInfo = null;
              if (!constraints.TryGetValue(constraintId, out constraintInfo))
              {
                constraintInfo = new ConstraintInfo();
                constraintInfo.Name = constraintRecord.Name;
                constraintInfo.Type = GetConstraintType(constraintRecord.Type);
                constraintInfo.TableName = constraintRecord.TableName;
                constraints.Add(constraintId, constraintInfo);
              }

              constraintInfo.Columns.Add(column);
            }
          }
        }
      }

      return constraints;
    }

    /// <summary>
    /// Columns: 0 constraint name, 1 referenced key name, 2 update rule, 3 delete rule, 4 table, 5
    /// referenced table. Both ends must be in constraints, the referenced one keyed as PRIMARY KEY;
    /// if either lookup fails the row is skipped silently, so a key that references a unique
    /// constraint is not built.
    /// </summary>
    protected override void FillForeignKey(IDataReader reader, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints)
    {
      string tableName = reader.GetString(4);
      string referenceTableName = reader.GetString(5);

      string constraintName = reader.GetString(0);
      string primaryKeyName = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
      string deleteRule = reader.IsDBNull(3) ? string.Empty : reader.GetString(3);
      string updateRule = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);

      ConstraintInfo constraint;
      ConstraintInfo referenceConstraint;

      try
      {
				int constraintId = GetConstraintId(tableName, constraintName, "FOREIGN KEY");
				int referenceConstraintId = GetConstraintId(referenceTableName, primaryKeyName, "PRIMARY KEY");
        
				constraint = constraints[constraintId];

        referenceConstraint = constraints[referenceConstraintId];
      }
      catch
      {
        return;
      }

      var table = tables[constraint.TableName] as DbTable;
      if (table == null)
        return;

      DbForeignKey foreignKey = table.AddNewForeignKey();
      foreignKey.Name = constraintName;
      foreignKey.ReferencedTable = tables[referenceConstraint.TableName] as DbTable;
      foreignKey.DeleteAction = GetChangeAction(deleteRule);
      foreignKey.UpdateAction = GetChangeAction(updateRule);

      // The i-th column of the foreign key references the i-th column of the referenced key.
      for (int i = 0; i < constraint.Columns.Count; i++)
      {
        foreignKey.Columns.Add(constraint.Columns[i]);
        foreignKey.ReferencedColumns.Add(referenceConstraint.Columns[i]);
      }
    }

  }
}
