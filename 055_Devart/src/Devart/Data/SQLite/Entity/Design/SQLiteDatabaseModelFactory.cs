using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;

using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;

using Devart.Data.SQLite;
using Devart.Common.Entity.Design;

namespace Devart.Data.SQLite.Entity.Design
{
  internal class SQLiteDatabaseModelFactory : RelationalModelFactoryBase
  {
    /// <summary>
    /// Type names whose length suffix is parsed off; the first entry that the lowercased type
    /// starts with wins, so the order of entries matters.
    /// </summary>
    private static readonly string[] FixedNameTypes = new string[] { "varchar", "nvarchar", "char", "nchar", "text", "ntext", "string", "longtext", "longchar", "longvarchar", "memo", "note", "binary", "varbinary" };

    public SQLiteDatabaseModelFactory(ILoggerFactory loggerFactory) : base(loggerFactory) { }

    protected override string GetTablesQuery(DbConnection connection, TableSelectionSet tableSelectionSet)
    {
      // Both tables and views are listed, each name returned beside a NULL first column.
      const string selectTablesSql = @"SELECT null, name FROM sqlite_master WHERE (type = 'table' OR type = 'view')";
      if (tableSelectionSet != null && tableSelectionSet.Tables.Any())
      {
        // Only the selected names are returned, each as an escaped string literal; the exclusions
        // of the other branch do not apply here.
        return selectTablesSql + " AND name IN (" + string.Join(",", tableSelectionSet.Tables.Select(a => escapeLiteral(a.Text))) + ")";
      }
      else
      {
        // Without a selection, SQLite's internal sequence table and the migration history table
        // are left out.
        return selectTablesSql + " AND name <> 'sqlite_sequence' AND name <> '__EFMigrationsHistory'";
      }
    }

    protected override string GetViewsQuery(DbConnection connection, TableSelectionSet tableSelectionSet)
    {
      const string selectViewssql = @"SELECT null, name FROM sqlite_master WHERE type = 'view'";

      if (tableSelectionSet != null && tableSelectionSet.Tables.Any())
      {
        return selectViewssql + " AND name IN (" + string.Join(",", tableSelectionSet.Tables.Select(a => escapeLiteral(a.Text))) + ")";
      }
      else
      {
        return selectViewssql + " AND name <> 'sqlite_sequence' AND name <> '__EFMigrationsHistory'";
      }
    }

    protected override string GetColumnsQuery(DbConnection connection, TableModel table)
    {
      // The table name goes inside double quotes, with any embedded quotes doubled by
      // escapeIdentifier.
      return "PRAGMA table_info(\"" + escapeIdentifier((string)table.Name) + "\")";
    }

    protected override void PopulateColumn(ColumnModel column, DbDataReader reader, bool bIsView)
    {
      SQLiteDataReader r = ((SQLiteDataReader)reader);

      column.Name = (string)r.GetString("name");

      int maxLength;
      // The declared type is normalised and any length suffix is split off, so "VARCHAR(50)"
      // becomes varchar with length 50.
      column.SetDataType(getStoreType(r.GetString("type"), out maxLength));
      if (maxLength > 0)
        column.SetMaxLength(maxLength);

      int pk = 0;
      if (!r.IsDBNull("pk"))
        pk = (int)r.GetInt32("pk");
      // In table_info, pk is the column's 1-based position in the primary key and 0 for other
      // columns; key columns are forced non-nullable and return before the default value is read.
      if (pk != 0)
      {
        column.SetPrimaryKeyOrdinal(pk);
        column.IsNullable = false;
        return;
      }
      else
      {
        if (!r.IsDBNull("notnull"))
          column.IsNullable = (bool)!r.GetBoolean("notnull");
        else
          column.IsNullable = true;  
      }

      if (!r.IsDBNull("dflt_value"))
      {
        string defVal = r.GetString("dflt_value");
        // An empty default, or the literal NULL in any letter case, is treated as no default.
        if (defVal.Length > 0 && defVal.ToUpperInvariant() != "NULL")
          column.SetDefaultValue(defVal);
      }
    }

    private string getStoreType(string dataType, out int maxLength)
    {
      maxLength = 0;

      string lowerType = dataType.ToLowerInvariant();

      // A length is only looked for when the declared type contains a parenthesis.
      if (dataType.Contains("("))
      {
        foreach (string fixedNameType in FixedNameTypes)
        {
          if (lowerType.StartsWith(fixedNameType))
          {
            // There must be room for at least "(", one digit and ")" after the name. Tracing
            // "varchar(50)": pos is 7 and end is 10, so the substring from 8 of length 2 is "50".
            // A failed parse leaves maxLength at 0, so no length is set.
            if (lowerType.Length >= fixedNameType.Length + 3)
            {
              int pos = lowerType.IndexOf('(', fixedNameType.Length);
              if (pos > 0)
              {
                int end = lowerType.IndexOf(')', pos);
                if (end > 0)
                  int.TryParse(lowerType.Substring(pos + 1, end - pos - 1), out maxLength);
              }
            }
            return fixedNameType;
          }
        }
      }

      // Types without a matched fixed name go to the mapper, and names it doesn't list are
      // returned lowercased as they are.
      string convertedType = TypeNameMapper.MapTypeName(lowerType);
      if (convertedType != null)
        return convertedType;

      return lowerType;
    }

    protected override string GetForeignKeysQuery(DbConnection connection, TableModel table)
    {
      return "PRAGMA foreign_key_list(\"" + escapeIdentifier((string)table.Name) + "\")";
    }

    protected override void ReadTableRows(TableModel table, DbDataReader reader, Dictionary<string, TableModel> tables)
    {
      // Names are cleared only after every row of the table is read, because ReadForeignKeyRow
      // matches rows to an existing key by comparing its Name with the row's id.
      base.ReadTableRows(table, reader, tables);

      // for SQLite ForeignKey name is always null
      foreach (ForeignKeyModel fk in table.ForeignKeys)
        fk.Name = null;
    }

    protected override void ReadForeignKeyRow(TableModel table, DbDataReader reader, Dictionary<string, TableModel> tables)
    {
      SQLiteDataReader r = ((SQLiteDataReader)reader);

      string id = r.GetString("id");

      string principalTableName = r.GetString("table");
      TableModel principalTable;
      if (tables.TryGetValue(principalTableName, out principalTable))
      {
        // A composite key yields one row per column, all with the same id, so later rows extend
        // the key made by the first.
        ForeignKeyModel fk = table.ForeignKeys.FirstOrDefault(a => a.Name == id);
        
        if (fk == null)
        {
          object onDelete = r.IsDBNull("on_delete") ? null : r.GetValue("on_delete");
          fk = CreateFk(table, principalTable, id, onDelete);
        }

        // seq is the 0-based position of this column within the key.
        int ordinal = r.IsDBNull("seq") ? -1: (int)r.GetInt32("seq");

        string columnName = r.GetString("from");
        ColumnModel tableColumn = table.Columns.FirstOrDefault(a => a.Name == columnName);
        if (tableColumn == null)
        {
          // A source column that is missing from the loaded columns discards the whole key.
          table.ForeignKeys.Remove(fk);
          return;
        }

        string name = r.GetString("to");
        ColumnModel principalColumn = null;
        
        if (string.IsNullOrEmpty(name))
        {
          // When no target column is named, the key refers to the principal's primary key: seq 0
          // matches the column with key ordinal 1, and seq 1 the one with ordinal 2.
          principalColumn = principalTable.Columns.FirstOrDefault(a => a.GetPrimaryKeyOrdinal() > 0 && a.GetPrimaryKeyOrdinal() == ordinal + 1);
          if (principalColumn != null)
            name = principalColumn.Name;
        }
        else
        {
          principalColumn = principalTable.Columns.FirstOrDefault(a => a.Name == name);
        }
        // PRAGMA foreign_key_list() can contain null value in column name
        // Such cases should be handled with common sense or simply ignored
        // In our case we just delete foreign key constraint
        if (principalColumn == null)
        {
          table.ForeignKeys.Remove(fk);
          return;
        }

        // A source column with no declared type takes the principal column's type and length.
        if (string.IsNullOrEmpty(tableColumn.GetDataType()) && !string.IsNullOrEmpty(principalColumn.GetDataType()))
        {
          tableColumn.SetDataType(principalColumn.GetDataType());
          tableColumn.SetMaxLength(principalColumn.GetMaxLength());
        }

        AddFkToModel(fk, table, principalTable, columnName, name, ordinal);
      }
    }

    protected override string GetIndexesQuery(DbConnection connection, TableModel table)
    {
      return "PRAGMA index_list(\"" + escapeIdentifier((string)table.Name) + "\")";
    }

    protected override void ReadIndexRow(TableModel table, DbDataReader indexReader, DbConnection connection)
    {
      SQLiteDataReader r = (SQLiteDataReader)indexReader;

      string indexName = r.GetString("name");
      bool? isUnique = null;
      if (!r.IsDBNull("unique"))
        isUnique = r.GetBoolean("unique");

      // When the reader reports no origin column, the index is skipped.
      int originColumn = r.GetOrdinal("origin");
      if (originColumn < 0)
        return;

      // Indexes that SQLite made for a PRIMARY KEY constraint are skipped, since the key is
      // already known from table_info.
      if (r.GetString(originColumn) == "pk")
        return;

      // The index is added before its columns are read and removed again if any column can't be
      // added, so a partly resolved index is never kept.
      IndexModel index = CreateIndex(table, indexName, isUnique);
      table.Indexes.Add(index);

      using (DbCommand command = connection.CreateCommand())
      {
        // This nested command runs on the same connection while the index_list reader is still
        // open.
        command.CommandText = "PRAGMA index_info(\"" + escapeIdentifier((string)indexName) + "\")";
        
        using (SQLiteDataReader columnReader = (SQLiteDataReader)command.ExecuteReader())
        {
          while (columnReader.Read())
          {
            string columnName = columnReader.GetString("name");
            int ordinal = -1;
            if (!columnReader.IsDBNull("seqno"))
              ordinal = columnReader.GetInt32("seqno");

            if (!AddIndexColumn(index, table, columnName, ordinal, columnReader))
            {
              table.Indexes.Remove(index);
              return;
            }
          }
        }
      }
    }

    protected override bool ConvertToBool(object r)
    {
      // A direct cast, so a value that isn't a bool throws.
      return (bool)r;
    }

    protected override DbConnection CreateConnection()
    {
      return new SQLiteConnection();
    }

    private static string escapeIdentifier(string name)
    {
      return name.Replace("\"", "\"\"");
    }

    private static string escapeLiteral(string value)
    {
      // Null becomes an empty literal, and O'Brien becomes 'O''Brien'.
      return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
    }
  }
}
