// Own code: the database model factory base the provider's scaffolding derives from, written from its overrides.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.Logging;

namespace Devart.Common.Entity.Design
{
  internal static class SchemaFilters
  {
    // The tables the user asked for; none means every table.
    internal class TableFilter
    {
      private readonly List<TableFilterItem> items = new List<TableFilterItem>();

      public void Add(string text)
      {
        items.Add(new TableFilterItem { Text = text });
      }

      public IEnumerable<TableFilterItem> GetItems()
      {
        return items;
      }

      internal class TableFilterItem
      {
        public string Text { get; set; }
      }
    }
  }

  // Column facets the database model factory reads and sets, kept as annotations of the scaffolded column.
  internal static class DatabaseColumnExtensions
  {
    private const string DataTypeAnnotation = "Scaffolding:DataType";
    private const string MaxLengthAnnotation = "Scaffolding:MaxLength";
    private const string OrdinalAnnotation = "Scaffolding:Ordinal";
    private const string PrimaryKeyPositionAnnotation = "Scaffolding:PrimaryKeyPosition";

    public static string GetDataType(DatabaseColumn column)
    {
      // Null when no data type was set.
      return (string)column[DataTypeAnnotation];
    }

    public static void SetDataType(DatabaseColumn column, string dataType)
    {
      column[DataTypeAnnotation] = dataType;
      column.StoreType = dataType;
    }

    public static void SetMaxLength(DatabaseColumn column, int maxLength)
    {
      column[MaxLengthAnnotation] = maxLength;
      // SetDataType must come first: "varchar" with 255 gives the store type "varchar(255)".
      // Without a data type the store type becomes "(255)".
      column.StoreType = GetDataType(column) + "(" + maxLength + ")";
    }

    public static void SetOrdinalPosition(DatabaseColumn column, int ordinal)
    {
      column[OrdinalAnnotation] = ordinal;
    }

    public static void SetPrimaryKeyPosition(DatabaseColumn column, int position)
    {
      column[PrimaryKeyPositionAnnotation] = position;
    }

    public static void SetDefaultValue(DatabaseColumn column, string defaultValue)
    {
      column.DefaultValueSql = defaultValue;
    }
  }

  // Reads the tables, columns and foreign keys of a database through the queries a provider builds.
  internal abstract class ScaffoldingSchemaBase : IDatabaseModelFactory
  {
    protected ScaffoldingSchemaBase(ILoggerFactory loggerFactory)
    {
      // The category is the runtime type, so each derived factory logs under its own name.
      Logger = loggerFactory.CreateLogger(GetType());
    }

    protected ILogger Logger { get; }

    protected abstract string BuildTableListQuery(DbConnection connection, SchemaFilters.TableFilter tableFilter);

    protected abstract bool SupportsSchemas();

    protected abstract string BuildViewListQuery(DbConnection connection, SchemaFilters.TableFilter tableFilter);

    protected abstract string BuildSequenceListQuery(DbConnection connection, SchemaFilterBase schemaFilter);

    protected abstract string BuildColumnQuery(DbConnection connection, SchemaFilterBase schemaFilter);

    protected abstract void PopulateColumn(DatabaseColumn column, DbDataReader reader, bool skipOrdinal);

    protected abstract string BuildForeignKeyQuery(DbConnection connection, SchemaFilterBase schemaFilter);

    protected abstract void AddForeignKeys(DatabaseModel databaseModel, DbConnection connection, SchemaFilterBase schemaFilter, Dictionary<string, DatabaseTable> tables);

    protected abstract string BuildIndexQuery(DbConnection connection, SchemaFilterBase schemaFilter);

    protected abstract bool IsValidConnection(object connection);

    protected abstract DbConnection CreateConnection();

    protected abstract SchemaFilterBase CreateModelProvider();

    public DatabaseModel Create(string connectionString, DatabaseModelFactoryOptions options)
    {
      using (DbConnection connection = CreateConnection())
      {
        // The string is set before Create opens the connection, and the connection is disposed
        // when the model is returned.
        connection.ConnectionString = connectionString;
        return Create(connection, options);
      }
    }

    public DatabaseModel Create(DbConnection connection, DatabaseModelFactoryOptions options)
    {
      // Only a connection this call opened is closed again. One passed in already open stays open.
      bool opened = connection.State != ConnectionState.Open;
      if (opened)
        connection.Open();
      try
      {
        var databaseModel = new DatabaseModel { DatabaseName = connection.Database };
        var tableFilter = new SchemaFilters.TableFilter();
        // Each requested table becomes one filter item. With none, every table is listed.
        foreach (string table in options.Tables)
          tableFilter.Add(table);

        // Keyed by name alone, ignoring case, because column rows are matched by TABLE_NAME only.
        var tables = new Dictionary<string, DatabaseTable>(StringComparer.OrdinalIgnoreCase);
        SchemaFilterBase schemaFilter = CreateModelProvider();
        using (DbCommand command = connection.CreateCommand())
        {
          command.CommandText = BuildTableListQuery(connection, tableFilter);
          using (DbDataReader reader = command.ExecuteReader())
            while (reader.Read())
            {
              // The table query must return the schema in column 0 and the name in column 1. The
              // schema is read only when the provider supports schemas and the value is not null.
              string schema = SupportsSchemas() && !reader.IsDBNull(0) ? reader.GetString(0) : null;
              var table = new DatabaseTable { Database = databaseModel, Schema = schema, Name = reader.GetString(1) };
              databaseModel.Tables.Add(table);
              tables[table.Name] = table;
              // The schema filter collects the listed tables and is handed to the column and
              // foreign-key queries.
              schemaFilter.AddTableName(schema, table.Name);
            }
        }
        // With no tables, no column or key query runs. The finally block still closes a connection
        // opened here.
        if (tables.Count == 0)
          return databaseModel;

        using (DbCommand command = connection.CreateCommand())
        {
          command.CommandText = BuildColumnQuery(connection, schemaFilter);
          using (DbDataReader reader = command.ExecuteReader())
          {
            // The column query must have a TABLE_NAME column. Rows for tables not listed are
            // skipped.
            int tableOrdinal = reader.GetOrdinal("TABLE_NAME");
            while (reader.Read())
            {
              DatabaseTable table;
              if (!tables.TryGetValue(reader.GetString(tableOrdinal), out table))
                continue;
              var column = new DatabaseColumn { Table = table };
              PopulateColumn(column, reader, false);
              table.Columns.Add(column);
            }
          }
        }
        // Keys are added after every table has its columns.
        AddForeignKeys(databaseModel, connection, schemaFilter, tables);
        return databaseModel;
      }
      finally
      {
        if (opened)
          connection.Close();
      }
    }
  }
}
