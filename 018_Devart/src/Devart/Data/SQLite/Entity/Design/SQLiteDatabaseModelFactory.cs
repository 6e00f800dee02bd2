using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Devart.Common;
using Devart.Common.Entity.Design;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Internal;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.Logging;

namespace Devart.Data.SQLite.Entity.Design
{
  internal class SQLiteDatabaseModelFactory : EntitySingularDatabaseModelFactory
  {
    public SQLiteDatabaseModelFactory(ILoggerFactory loggerFactory)
      : base(loggerFactory)
    {
    }

    protected override string GetTableSql(DbConnection connection, TableSelectionSet tables)
    {
      string sql =
        @"select null as TABLE_SCHEMA, t.name as TABLE_NAME
from sqlite_master t
where type in ('table')";

      // A null or empty selection returns every table; otherwise the names become an IN list, e.g.
      // A and O'Brien give "and t.name in ('A', 'O''Brien');". The schema is always returned as
      // null.
      if (tables == null || !tables.Tables.Any())
        return sql + ";";
      else
        return sql + "and t.name in (" + String.Join(", ", tables.Tables.Select(e => "'" + SqlIdentifierForQuery(e.Name) + "'")) + ");";
    }

    /// <summary>
    /// Filters views exactly as GetTableSql filters tables; only the view name is selected.
    /// </summary>
    protected override string GetViewSql(DbConnection connection, TableSelectionSet tables)
    {
      string sql =
        @"select t.name as VIEW_NAME
from sqlite_master t
where type in ('view')";

      if (tables == null || !tables.Tables.Any())
        return sql + ";";
      else
        return sql + "and t.name in (" + String.Join(", ", tables.Tables.Select(e => "'" + SqlIdentifierForQuery(e.Name) + "'")) + ");";
    }

    /// <summary>
    /// Returns one row per column with the fields name, type, notnull, dflt_value and pk, which
    /// FillColumn reads.
    /// </summary>
    protected override string GetColumnsSql(DbConnection connection, DatabaseTable table)
    {
      return @"select f.*
from pragma_table_info('" + SqlIdentifierForQuery(table.Name) + @"') f;";
    }

    protected override void FillColumn(DatabaseColumn column, DbDataReader reader, bool stringColumnType = false)
    {
      // The cast requires a SQLiteDataReader; any other reader type throws InvalidCastException.
      SQLiteDataReader sqliteReader = (SQLiteDataReader) reader;
      column.Name = sqliteReader.GetString("name");

      int maxLength;
      // For example, VARCHAR(50) gives data type varchar and max length 50; a type with no
      // parsable length leaves maxLength at 0, so no max length is set.
      column.SetDataType(NormalizeStoreFilterType(sqliteReader.GetString("type"), out maxLength));
      if (maxLength > 0)
        column.SetMaxLength(maxLength);

      int primaryKeyOrdinal = 0;

      if(!sqliteReader.IsDBNull("pk"))
        primaryKeyOrdinal = sqliteReader.GetInt32("pk");

      // pk is 0 for non-key columns and otherwise the column's 1-based position in the primary
      // key. Key columns are forced non-nullable and appended to a primary key object that is
      // created on first use; their defaults are not read.
      if (primaryKeyOrdinal != 0)
      {
        column.SetPrimaryKeyOrdinal(primaryKeyOrdinal);
        column.IsNullable = false;
        if (column.Table.PrimaryKey == null)
          column.Table.PrimaryKey = new DatabasePrimaryKey {Table = column.Table};
        column.Table.PrimaryKey.Columns.Add(column);
      }
      else
      {
        // A null notnull value is treated as nullable.
        if(!sqliteReader.IsDBNull("notnull"))
          column.IsNullable = !sqliteReader.GetBoolean("notnull");
        else
          column.IsNullable = true;
        
        if (!sqliteReader.IsDBNull("dflt_value"))
        {
          string defaultValue = sqliteReader.GetString("dflt_value");
          // An empty default or the literal 'NULL', in any case, records no default.
          if (defaultValue.Length > 0 && defaultValue.ToUpperInvariant() != "'NULL'")
            column.SetDefaultValue(defaultValue);
        }
      }
    }

    /// <summary>
    /// Only names containing "(" are checked against the prefix list, using StartsWith on the
    /// lower-cased name, and the first prefix that matches in list order is returned as the type.
    /// Every other name goes through synonym normalization, falling back to the lower-cased name
    /// itself.
    /// </summary>
    private string NormalizeStoreFilterType(string typeName, out int maxLength)
    {
      maxLength = 0;
      string storeType = typeName.ToLowerInvariant();

      string parsedTypeName;
      if (typeName.Contains("("))
      {
        foreach (string type in new[] { "varchar", "nvarchar", "nchar", "char", "national char", "text", "integer unsigned",
                                        "character", "varying character", "native character", "clob"})
        {
          if (storeType.StartsWith(type))
          {
            // The length is parsed only when at least three characters follow the prefix, enough
            // for "(n)", and the search for "(" starts after the prefix. A non-numeric length
            // leaves maxLength at 0, because TryParse sets it to 0 on failure.
            if (storeType.Length >= type.Length + 3)
            {
              int startIndex = storeType.IndexOf('(', type.Length);
              if (startIndex > 0)
              {
                int endIndex = storeType.IndexOf(')', startIndex);
                if (endIndex > 0)
                  Int32.TryParse(storeType.Substring(startIndex + 1, endIndex - startIndex - 1), out maxLength);
              }
            }
            return type;
          }
        }
      }

      parsedTypeName = SQLiteEntityMetadata.NormalizeSynonym(storeType);
      if (parsedTypeName != null)
        return parsedTypeName;

      return storeType;
    }

    /// <summary>
    /// Each row is one column pair of a foreign key; the rows of a multi-column key share an id and
    /// differ in seq.
    /// </summary>
    protected override string GetForeignKeySql(DbConnection connection, DatabaseTable table)
    {
      return @"select *
    from pragma_foreign_key_list('" + SqlIdentifierForQuery(table.Name) + @"');";
    }
    /// <summary>
    /// Keys are matched to rows by comparing their Name with the row id while the base pass runs,
    /// so names are cleared only afterwards and the scaffolded keys end up unnamed.
    /// </summary>
    protected override void AddTableForeignKeys(DatabaseTable table, DbDataReader reader, Dictionary<string, DatabaseTable> tableRegister)
    {
      base.AddTableForeignKeys(table, reader, tableRegister);

      foreach (var foreignKey in table.ForeignKeys)
        foreignKey.Name = null;
    }

    protected override void AddForeignKey(DatabaseTable table, DbDataReader reader, Dictionary<string, DatabaseTable> tableRegister)
    {
      string id = ((SQLiteDataReader)reader).GetString("id");
      string principalTableName = ((SQLiteDataReader) reader).GetString("table");
      DatabaseTable principalTable;

      // Rows whose referenced table is not in tableRegister are skipped.
      if (tableRegister.TryGetValue(principalTableName, out principalTable))
      {
        string principalColumnName = null;
        int position = -1;

        // The first row for an id creates the key; later rows with the same id add columns to it.
        DatabaseForeignKey foreignKey = table.ForeignKeys.FirstOrDefault(fk => id.Equals(fk.Name));
        if (foreignKey == null)
        {
          // Despite the variable name, the value comes from the on_delete field and is passed to
          // AddForeignKey.
          object OnUpdate = ((SQLiteDataReader) reader).IsDBNull("on_delete") ? null : ((SQLiteDataReader) reader).GetValue("on_delete");
          foreignKey = AddForeignKey(table, principalTable, id, OnUpdate);
        }

        // A null seq becomes -1.
        position = ((SQLiteDataReader) reader).IsDBNull("seq") ? -1 : ((SQLiteDataReader)reader).GetInt32("seq");

        string columnName = ((SQLiteDataReader)reader).GetString("from");
        DatabaseColumn column = table.Columns.FirstOrDefault(c => columnName == c.Name);
        // An unknown dependent column drops the whole key, including any columns already added
        // from earlier rows.
        if (column == null)
        {
          table.ForeignKeys.Remove(foreignKey);
          return;
        }

        principalColumnName = ((SQLiteDataReader)reader).GetString("to");

        DatabaseColumn principalColumn = null;
        // When "to" is empty, the first column of the principal table marked as primary key is
        // used as the target.
        if (string.IsNullOrEmpty(principalColumnName))
        {
          principalColumn = principalTable.Columns.FirstOrDefault(c => c.IsPrimaryKey() == true);
          if(principalColumn != null)
            principalColumnName = principalColumn.Name;
        }
        else
          principalColumn = principalTable.Columns.FirstOrDefault(c => principalColumnName == c.Name);

        if (principalColumn == null)
        {
          table.ForeignKeys.Remove(foreignKey);
          return;
        }

        // A dependent column declared without a type takes the principal column's data type and
        // max length.
        if (string.IsNullOrEmpty(column.GetDataType()) && !string.IsNullOrEmpty(principalColumn.GetDataType()))
        {
          column.SetDataType(principalColumn.GetDataType());
          column.SetMaxLength(principalColumn.GetMaxLength());
        }

        AddForeignKeyColumn(foreignKey, table, principalTable, columnName, principalColumnName, position);
      }      
    }

    protected override string GetIndexSql(DbConnection connection, DatabaseTable table)
    {
      return @"select i.*
from pragma_index_list('" + SqlIdentifierForQuery(table.Name) + @"') i;";
    }

    protected override void AddIndex(DatabaseTable table, DbDataReader reader, DbConnection connection)
    {
      SQLiteDataReader sqliteReader = (SQLiteDataReader)reader;

      string name = sqliteReader.GetString("name");
      object unique = sqliteReader.IsDBNull("unique") ? null : (object)sqliteReader.GetBoolean("unique");

      int originOrdinal = sqliteReader.GetOrdinal("origin");
      if (originOrdinal < 0)
        return;

      string origin = sqliteReader.GetString(originOrdinal);
      if (origin == "pk")
        return;

      DatabaseIndex index = AddIndex(table, name, unique);

      using (var infoCommand = connection.CreateCommand())
      {
        // The column list comes from a second command on the same connection, run while the outer
        // index-list row is still being processed.
        infoCommand.CommandText = @"select ii.*
from pragma_index_info('" + SqlIdentifierForQuery(name) + @"') ii";
        using (SQLiteDataReader infoReader = (SQLiteDataReader)infoCommand.ExecuteReader())
        {
          while (infoReader.Read())
          {
            string columnName = infoReader.GetString("name");
            // A null seqno becomes -1; the nullable variable always holds a value, so .Value does
            // not throw.
            int? colOrdinal = infoReader.IsDBNull("seqno") ? -1 : infoReader.GetInt32("seqno");
            
            // If any column cannot be added, the whole index is removed.
            if (!TryAddIndexColumn(index, table, columnName, colOrdinal.Value, infoReader))
            {
              table.Indexes.Remove(index);
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// AddIndex stores unique as a boxed bool or null; unboxing a null here throws
    /// NullReferenceException.
    /// </summary>
    protected override bool GetIndexIsUnique(object value)
    {
      return (bool)value;
    }

    protected override DbConnection CreateConnection()
    {
      return new SQLiteConnection();
    }

    /// <summary>
    /// Doubles single quotes so a name can sit inside a single-quoted SQL literal; for example,
    /// O'Brien becomes O''Brien.
    /// </summary>
    private static string SqlIdentifierForQuery(string identifier)
    {
      return identifier.Replace("'", "''");
    }
  }
}
