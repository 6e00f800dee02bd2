/*
 * Reads columns, foreign keys and indexes for the tables already listed in the database model. It
 * runs one query per table for each kind and hands each result row to abstract hooks that a
 * provider subclass supplies. PopulateDatabase fixes the order: columns for every table first,
 * then foreign keys, then indexes. Each pass walks databaseModel.Tables on the same open
 * connection. The tables dictionary is passed through to foreign-key reading so that rows can name
 * their principal table.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;

namespace Devart.Common.Entity.Design
{
  internal abstract class RelationalModelFactoryBase : BaseDatabaseModelFactoryEx
  {
    protected abstract string GetColumnsQuery(DbConnection connection, TableModel table);
    protected abstract string GetForeignKeysQuery(DbConnection connection, TableModel table);
    protected abstract void ReadForeignKeyRow(TableModel table, DbDataReader reader, Dictionary<string, TableModel> tables);
    protected abstract string GetIndexesQuery(DbConnection connection, TableModel table);
    protected abstract void ReadIndexRow(TableModel table, DbDataReader indexReader, DbConnection connection);

    public RelationalModelFactoryBase(ILoggerFactory loggerFactory) : base(loggerFactory)
    {
    }

    protected override void PopulateDatabase(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, TableModel> tables)
    {
      ICollection<TableModel> tablesCollecton = databaseModel.Tables;
      // With no tables there is nothing to query, so no commands are run.
      if (!tablesCollecton.Any())
        return;

      // Columns must be loaded before keys and indexes, because the subclass's foreign-key and
      // index readers look up columns by name and by the primary-key ordinals set here; isView is
      // always false on this path.
      LoadColumns(tablesCollecton, connection, false);

      CreateForeignKeys(databaseModel, connection, tables);

      CreateIndexes(databaseModel, connection);
    }

    protected override void OnDatabasePopulated(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, TableModel> tables)
    {
    }

    private void LoadColumns(IEnumerable<TableModel> tables, DbConnection connection, bool isView)
    {
      foreach (TableModel table in tables)
      {
        // Each table gets a fresh command and reader, and each reader is disposed before the next
        // table's query runs on the same connection.
        using (DbCommand command = connection.CreateCommand())
        {
          command.CommandText = GetColumnsQuery(connection, table);
          using (DbDataReader reader = command.ExecuteReader())
          {
            while (reader.Read())
            {
              // Iterates the columns and adds them to the table.
              ProcessColumn(table, reader, isView);
            }
          }
        }
      }
    }

    private void CreateForeignKeys(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, TableModel> tables)
    {
      foreach (TableModel table in databaseModel.Tables)
      {
        using (DbCommand command = connection.CreateCommand())
        {
          command.CommandText = GetForeignKeysQuery(connection, table);
          using (DbDataReader reader = command.ExecuteReader())
          {
            ReadTableRows(table, reader, tables);
          }
        }
      }
    }

    /// <summary>
    /// Virtual so that a subclass can act once all foreign-key rows of one table are read; this
    /// version just hands every row to ReadForeignKeyRow.
    /// </summary>
    protected virtual void ReadTableRows(TableModel table, DbDataReader reader, Dictionary<string, TableModel> tables)
    {
      while (reader.Read())
      {
        ReadForeignKeyRow(table, reader, tables);
      }
    }

    private void CreateIndexes(DatabaseModel databaseModel, DbConnection connection)
    {
      foreach (TableModel tbl in databaseModel.Tables)
      {
        using (DbCommand command = connection.CreateCommand())
        {
          command.CommandText = GetIndexesQuery(connection, tbl);
          using (DbDataReader dataReader = command.ExecuteReader())
          {
            while (dataReader.Read())
            {
              ReadIndexRow(tbl, dataReader, connection);
            }
          }
        }
      }
    }
  }
}
