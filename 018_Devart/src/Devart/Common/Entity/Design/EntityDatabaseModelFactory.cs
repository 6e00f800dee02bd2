/*
 * Builds an EF Core scaffolding DatabaseModel from a live database and leaves the
 * provider-specific SQL and row parsing to subclasses. Both IDatabaseModelFactory.Create overloads
 * turn the caller's table and schema filters into a TableSelectionSet and pass it to the private
 * Create(DbConnection, ...). That method runs Init, reads the database name, loads tables through
 * ExecuteReader, fills table details only when at least one table passed the filters, and then
 * fills sequences. Subclasses call the protected helpers from their Fill overrides to attach
 * columns, keys and indexes to tables already in the model. The connection must be open before the
 * private Create runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.EntityFrameworkCore.Scaffolding.Internal;
using Microsoft.Extensions.Logging;

namespace Devart.Common.Entity.Design
{
  internal abstract class EntityDatabaseModelFactory : IDatabaseModelFactory
  {
    private ILogger logger;

    public EntityDatabaseModelFactory(ILoggerFactory loggerFactory)
    {
      Check.NotNull(loggerFactory, "loggerFactory");

      // Every logger from this factory uses the "Scaffolding" category; it is created once here
      // and only read afterwards.
      Logger = loggerFactory.CreateLogger("Scaffolding");
    }

    /// <summary>
    /// The default FillTableName reads the schema (which may be null) from column 0 and the name
    /// from column 1, so each row of this query must follow that layout. The selection set is
    /// passed so the query can prefilter, but ExecuteReader applies the filters again either way.
    /// </summary>
    protected abstract string GetTableSql(DbConnection connection, TableSelectionSet tables);
    /// <summary>
    /// The dictionary holds the same tables as the model, keyed by "schema.name", or by the bare
    /// name when the schema is empty.
    /// </summary>
    protected abstract void FillTableDetails(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, DatabaseTable> tables);

    protected abstract string GetViewSql(DbConnection connection, TableSelectionSet tables);

    protected abstract void FillColumn(DatabaseColumn column, DbDataReader reader, bool tableMode);

    protected abstract bool GetIndexIsUnique(object dbIsUnique);

    protected abstract DbConnection CreateConnection();

    #region IDatabaseModelFactory implementation
    DatabaseModel IDatabaseModelFactory.Create(string connectionString, DatabaseModelFactoryOptions options)
    {
      IEnumerable<string> tables = options.Tables, schemas = options.Schemas;
      Check.NotNullOrEmpty(connectionString, "connectionString");
      Check.NotNull(tables, "tables");
      Check.NotNull(schemas, "schemas");

      var tableSelectionSet = new TableSelectionSet(tables, schemas);
      return Create(connectionString, tableSelectionSet);
    }

    DatabaseModel IDatabaseModelFactory.Create(DbConnection connection, DatabaseModelFactoryOptions options)
    {
      IEnumerable<string> tables = options.Tables, schemas = options.Schemas;
      Check.NotNull(connection, "connection");
      Check.NotNull(tables, "tables");
      Check.NotNull(schemas, "schemas");

      var tableSelectionSet = new TableSelectionSet(tables, schemas);
      // The method opens a connection only if it arrives closed, and closes it again in finally. A
      // connection that is already open stays open, so the caller keeps control of its state.
      bool wasOpened = (connection.State == ConnectionState.Closed);
      if (wasOpened)
        connection.Open();
      try
      {
        return Create(connection, tableSelectionSet);
      }
      finally
      {
        if (wasOpened)
          connection.Close();
      }
    }
    #endregion

    private DatabaseModel Create(string connectionString, TableSelectionSet tableSelectionSet)
    {
      // This overload owns its connection: it creates, opens and disposes it within this call.
      using (DbConnection connection = CreateConnection())
      {
        connection.ConnectionString = connectionString;
        connection.Open();

        return Create(connection, tableSelectionSet);
      }
    }

    private DatabaseModel Create(DbConnection connection, TableSelectionSet tableSelectionSet)
    {
      // Init runs before any query, which gives subclasses a point to prepare the session.
      Init(connection);

      var databaseModel = new DatabaseModel();
      databaseModel.DatabaseName = GetDatabaseName(connection);

      LoadTables(databaseModel, connection, tableSelectionSet);
      LoadViews(databaseModel, connection, tableSelectionSet);

      // When no table passed the filters, both detail steps are skipped, so the subclasses never
      // receive an empty dictionary. Sequences are still filled.
      if (databaseModel.Tables.Any())
      {
        var tables = DatabaseModelToDictionary(databaseModel);
        FillTableDetails(databaseModel, connection, tables);
        FillViewDetails(databaseModel, connection, tables);
      }

      FillSequences(databaseModel, connection);

      return databaseModel;
    }

    #region implementation
    protected virtual void Init(DbConnection connection)
    {
    }

    protected virtual string GetDatabaseName(DbConnection connection)
    {
      return connection.Database;
    }

    protected virtual void FillSequences(DatabaseModel databaseModel, DbConnection connection)
    {
    }

    /// <summary>
    /// For each row, the method builds a new table through getTable and fills it, then applies the
    /// filters. If Schemas is non-empty, the table's schema must equal one of them, ignoring case.
    /// If Tables is non-empty, the bare table name must equal one of them. Each matching selection
    /// is marked IsMatched. A null set, or empty lists, accept every row. For example, with Schemas
    /// {"dbo"} and Tables {"Orders"}, the row (DBO, orders) is added and marks both selections. The
    /// row (sales, Orders) fails the schema test, so the table list is never consulted for it.
    /// </summary>
    private void ExecuteReader(DatabaseModel databaseModel, DbConnection connection, TableSelectionSet tableSelectionSet, string itemSql, Func<DatabaseTable> getTable, Action<DatabaseTable, DbDataReader> fillTable)
    {
      using (DbCommand command = connection.CreateCommand())
      {
        command.CommandText = itemSql;
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            DatabaseTable table = getTable();
            fillTable(table, reader);

            bool isAdded = true;
            if (tableSelectionSet != null)
            {
              if (tableSelectionSet.Schemas.Any())
              {
                TableSelectionSet.Selection schema = tableSelectionSet.Schemas.FirstOrDefault(tableSchema => string.Equals(table.GetSchemaName(), tableSchema.Text, StringComparison.OrdinalIgnoreCase));
                if (schema != null)
                  schema.IsMatched = true;
                else
                  isAdded = false;
              }
              if (isAdded && tableSelectionSet.Tables.Any())
              {
                TableSelectionSet.Selection selectedTable = tableSelectionSet.Tables.FirstOrDefault(tableName => string.Equals(table.Name, tableName.Text, StringComparison.OrdinalIgnoreCase));
                if (selectedTable != null)
                  selectedTable.IsMatched = true;
                else
                  isAdded = false;
              }
            }

            if (isAdded)
              databaseModel.Tables.Add(table);
          }
        }
      }
    }

    /// <summary>
    /// Keys are built as "schema.name", or just "name" when the schema is null or empty. So
    /// dbo/Orders becomes "dbo.Orders". Dictionary.Add throws ArgumentException if two tables
    /// produce the same key.
    /// </summary>
    private Dictionary<string, DatabaseTable> DatabaseModelToDictionary(DatabaseModel databaseModel)
    {
      var result = new Dictionary<string, DatabaseTable>(databaseModel.Tables.Count);

      foreach (DatabaseTable table in databaseModel.Tables)
      {
        string fullName = (string.IsNullOrEmpty(table.GetSchemaName()) ? string.Empty : table.GetSchemaName() + '.') +
          table.Name;
        result.Add(fullName, table);
      }
      return result;
    }

    private void LoadTables(DatabaseModel databaseModel, DbConnection connection, TableSelectionSet tableSelectionSet)
    {
      string tableSql = GetTableSql(connection, tableSelectionSet);
      this.ExecuteReader(databaseModel, connection, tableSelectionSet, tableSql, () => new DatabaseTable(), FillTableName);
    }

    /// <summary>
    /// A DBNull in column 0 leaves Schema unset. Column 1 is always read as a string.
    /// </summary>
    protected virtual void FillTableName(DatabaseTable table, DbDataReader reader)
    {
      if (!reader.IsDBNull(0))
        table.SetSchemaName(reader.GetString(0));
      table.Name = reader.GetString(1);
    }

    protected virtual bool ViewSupports
    { 
      get {return false;}
    }

    #region Views
    private void LoadViews(DatabaseModel databaseModel, DbConnection connection, TableSelectionSet tableSelectionSet)
    {
    }

    protected virtual void FillViewName(DatabaseTable table, DbDataReader reader)
    {
      FillTableName(table, reader);
    }

    protected virtual void FillViewDetails(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, DatabaseTable> tables)
    {
    }
    #endregion

    /// <summary>
    /// Table is set before FillColumn, so the override can use it. The column is added to the table
    /// only after it has been filled.
    /// </summary>
    protected void AddColumn(DatabaseTable table, DbDataReader reader, bool tableMode)
    {
      var column = new DatabaseColumn();
      column.Table = table;
      FillColumn(column, reader, tableMode);
      table.Columns.Add(column);
    }

    /// <summary>
    /// Sorts each multi-column primary key by the ordinal from GetPrimaryKeyOrdinal, so a key
    /// stored as [B(2), A(1)] becomes [A, B]. The list is rebuilt only when the sorted order
    /// differs from the current one. Every key column then has its ordinal removed, including
    /// single-column keys that were never sorted. Call this after the key columns and their
    /// ordinals have been filled.
    /// </summary>
    protected void ReorderPrimaryKeys(DatabaseModel databaseModel)
    {

      foreach (var table in databaseModel.Tables)
      {
        if (table.PrimaryKey != null && table.PrimaryKey.Columns.Count > 0)
        {
          if (table.PrimaryKey.Columns.Count > 1)
          {
            // OrderBy is stable, so columns with equal ordinals keep their current relative order.
            // ToList makes a separate copy, which the Clear below depends on; without it the
            // source would be emptied before it is read back.
            var columnsInOrder = table.PrimaryKey.Columns.OrderBy(column => column.GetPrimaryKeyOrdinal()).ToList();

            bool needInvertOrder = false;
            for (int i = 0; i < columnsInOrder.Count; i++)
            {
              DatabaseColumn column1 = table.PrimaryKey.Columns[i],
                             column2 = columnsInOrder[i];
              if (!ReferenceEquals(column1, column2))
              {
                needInvertOrder = true;
                break;
              }
            }

            if (needInvertOrder)
            {
              table.PrimaryKey.Columns.Clear();
              foreach (var column in columnsInOrder)
                table.PrimaryKey.Columns.Add(column);
            }
          }
          foreach (var keyColumn in table.PrimaryKey.Columns)
            keyColumn.RemovePrimaryKeyOrdinal();
        }
      }
    }

    /// <summary>
    /// OnDelete keeps its default when the action object is null or GetOnDeleteAction does not
    /// recognise it. The key is attached to the table before it is returned, so the caller only
    /// adds columns.
    /// </summary>
    protected DatabaseForeignKey AddForeignKey(DatabaseTable table, DatabaseTable principalTable, string name, object deleteReferentialActionObject)
    {
      var foreignKey = new DatabaseForeignKey();
      foreignKey.Name = name;
      foreignKey.Table = table;
      foreignKey.PrincipalTable = principalTable;
      if (deleteReferentialActionObject != null)
      {
        ReferentialAction? deleteReferentialAction = GetOnDeleteAction(deleteReferentialActionObject);
        if (deleteReferentialAction != null)
          foreignKey.OnDelete = deleteReferentialAction;
      }
      table.ForeignKeys.Add(foreignKey);
      return foreignKey;
    }

    /// <summary>
    /// Matches without regard to case, by upper-casing with the invariant culture, so "set null"
    /// maps to SetNull. A value that is not a string, or an unlisted string, yields null.
    /// </summary>
    protected virtual ReferentialAction? GetOnDeleteAction(object dbOnDeleteAction)
    {
      string onDeleteString = dbOnDeleteAction as string;
      if (onDeleteString == null)
        return null;

      switch (onDeleteString.ToUpperInvariant())
      {
        case "NO ACTION":
          return ReferentialAction.NoAction;
        case "CASCADE":
          return ReferentialAction.Cascade;
        case "RESTRICT":
          return ReferentialAction.Restrict;
        case "SET DEFAULT":
          return ReferentialAction.SetDefault;
        case "SET NULL":
          return ReferentialAction.SetNull;
        default:
          return null;
      }
    }

    /// <summary>
    /// Looks up each column by exact, case-sensitive name in its own table and appends the two as a
    /// pair, so Columns and PrincipalColumns stay aligned by index.
    /// </summary>
    protected void AddForeignKeyColumn(DatabaseForeignKey foreignKey, DatabaseTable table, DatabaseTable principal, string fromName, string toName, int ordinal)
    {
      DatabaseColumn column = table.Columns.FirstOrDefault(c => c.Name == fromName);
      DatabaseColumn principalColumn = principal.Columns.FirstOrDefault(c => c.Name == toName);
      foreignKey.Columns.Add(column);
      foreignKey.PrincipalColumns.Add(principalColumn);
    }

    /// <summary>
    /// IsUnique is changed only when the database supplied a non-null value. Otherwise it keeps the
    /// DatabaseIndex default.
    /// </summary>
    protected DatabaseIndex AddIndex(DatabaseTable table, string name, object dbIsUnique)
    {
      var index = new DatabaseIndex();
      index.Name = name;
      index.Table = table;
      if (dbIsUnique != null)
        index.IsUnique = GetIndexIsUnique(dbIsUnique);

      table.Indexes.Add(index);
      return index;
    }

    /// <summary>
    /// When no column has the exact name, the method returns false and leaves the index unchanged.
    /// The caller decides what to do. Overrides also receive the ordinal and the reader.
    /// </summary>
    protected virtual bool TryAddIndexColumn(DatabaseIndex index, DatabaseTable table, string columnName, int ordinal, DbDataReader reader)
    {
      DatabaseColumn column = table.Columns.FirstOrDefault(c => c.Name == columnName);
      if (column != null)
      {
        index.Columns.Add(column);
        return true;
      }
      return false;
    }
    #endregion

    public ILogger Logger
    {
      get { return logger; }
      private set { logger = value; }
    }
  }
}
