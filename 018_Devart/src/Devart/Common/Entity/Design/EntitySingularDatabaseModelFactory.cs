/*
 * Specialises the model factory for providers that read metadata one table at a time. For each
 * table already in the model, it runs a separate columns query, then a foreign-key query, then an
 * index query, and hands every row to abstract subclass hooks. FillTableDetails fixes the order:
 * columns first, so later steps can find columns by name, then primary-key reordering, then
 * foreign keys, which find principal tables through the full-name dictionary, and indexes last.
 * Views receive no details here.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.Logging;

namespace Devart.Common.Entity.Design
{
  internal abstract class EntitySingularDatabaseModelFactory : EntityDatabaseModelFactory
  {
    public EntitySingularDatabaseModelFactory(ILoggerFactory loggerFactory)
      : base(loggerFactory)
    {
    }

    protected abstract string GetColumnsSql(DbConnection connection, DatabaseTable table);
    protected abstract string GetForeignKeySql(DbConnection connection, DatabaseTable table);
    /// <summary>
    /// The dictionary is keyed by "schema.name", or by the bare name, so the hook can find the
    /// principal table of each key it reads.
    /// </summary>
    protected abstract void AddForeignKey(DatabaseTable databaseTable, DbDataReader reader, Dictionary<string, DatabaseTable> tables);
    protected abstract string GetIndexSql(DbConnection connection, DatabaseTable table);
    protected abstract void AddIndex(DatabaseTable table, DbDataReader reader, DbConnection connection);

    protected override void FillTableDetails(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, DatabaseTable> tables)
    {
      var databaseTables = databaseModel.Tables;
      if (!databaseTables.Any())
        return;

      // Every table's columns are loaded with tableMode set to false.
      FillColumnDetails(databaseTables, connection, false);

      // This runs only after all columns are loaded, so any primary key built while reading
      // columns is complete before it is sorted.
      ReorderPrimaryKeys(databaseModel);

      FillForeignKeys(databaseModel, connection, tables);

      AddIndexDetails(databaseModel, connection);
    }

    protected override void FillViewDetails(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, DatabaseTable> tables)
    {
    }

    /// <summary>
    /// Creates and disposes a new command and reader for each table, so N tables cost N column
    /// queries.
    /// </summary>
    private void FillColumnDetails(IEnumerable<DatabaseTable> databaseTables, DbConnection connection, bool tableMode)
    {
      foreach (DatabaseTable table in databaseTables)
      {
        using (DbCommand command = connection.CreateCommand())
        {
          command.CommandText = GetColumnsSql(connection, table);

          using (DbDataReader reader = command.ExecuteReader())
          {
            while (reader.Read())
            {
              AddColumn(table, reader, tableMode);
            }
          }
        }
      }
    }

    private void FillForeignKeys(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, DatabaseTable> tables)
    {
      foreach (DatabaseTable table in databaseModel.Tables)
      {
        using (DbCommand command = connection.CreateCommand())
        {
          command.CommandText = GetForeignKeySql(connection, table);
          using (DbDataReader reader = command.ExecuteReader())
          {
            AddTableForeignKeys(table, reader, tables);
          }
        }
      }
    }

    /// <summary>
    /// The default passes each row to the AddForeignKey hook on its own. An override can consume
    /// the reader in a different way.
    /// </summary>
    protected virtual void AddTableForeignKeys(DatabaseTable table, DbDataReader reader, Dictionary<string, DatabaseTable> tables)
    {
      while (reader.Read())
      {
        AddForeignKey(table, reader, tables);
      }
    }

    /// <summary>
    /// Runs one index query per table and passes each row, with the connection, to the AddIndex
    /// hook. This step comes last, so TryAddIndexColumn can resolve the columns loaded earlier.
    /// </summary>
    private void AddIndexDetails(DatabaseModel databaseModel, DbConnection connection)
    {
      foreach (DatabaseTable table in databaseModel.Tables)
      {
        using (DbCommand command = connection.CreateCommand())
        {
          command.CommandText = GetIndexSql(connection, table);

          using (DbDataReader reader = command.ExecuteReader())
          {
            while (reader.Read())
            {
              AddIndex(table, reader, connection);
            }
          }
        }
      }
    }
  }
}
