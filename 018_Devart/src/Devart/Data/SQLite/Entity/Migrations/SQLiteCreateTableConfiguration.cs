/*
 * Carries the table type and FTS tokenizer for a create-table migration operation and fills them
 * from the operation's arguments. Both start at their enum defaults and stay there when the
 * operation has no arguments. When the DevartSQLiteTableType or TableTypeFtsTokenizer argument is
 * present, its stored object is cast to the matching enum.
 */
using Devart.Common.Entity.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity.Migrations
{
  internal class SQLiteCreateTableConfiguration : OperationConfiguration
  {
    public SQLiteCreateTableConfiguration()
    {
    }

    private SQLiteTableType tableType;
    public SQLiteTableType TableType
    {
      get { return tableType; }
      set { tableType = value; }
    }

    private SQLiteFtsTokenizer ftsTokenizer;
    public SQLiteFtsTokenizer FtsTokenizer
    {
      get { return ftsTokenizer; }
      set { ftsTokenizer = value; }
    }

  }
  internal static class SQLiteCreateTableConfigurationDeserializer
  {
    internal static SQLiteCreateTableConfiguration ReadArguments(MigrationOperation operation)
    {
      SQLiteCreateTableConfiguration configuration = new SQLiteCreateTableConfiguration();
      if (!operation.HasArguments())
        return configuration;

      configuration.TableType = ReadTableType(operation, configuration.TableType);
      // This call binds to the SQLiteFtsTokenizer overload of ReadTableType, because the second
      // argument has that type.
      configuration.FtsTokenizer = ReadTableType(operation, configuration.FtsTokenizer);

      return configuration;
    }

    private static SQLiteTableType ReadTableType(MigrationOperation operation, SQLiteTableType currentValue)
    {
      if (!operation.ArgumentExists("DevartSQLiteTableType"))
        return currentValue;

      return (SQLiteTableType)operation.GetArgumentValue("DevartSQLiteTableType");
    }

    /// <summary>
    /// This overload shares its name with the one above and is chosen by the type of currentValue.
    /// </summary>
    private static SQLiteFtsTokenizer ReadTableType(MigrationOperation operation, SQLiteFtsTokenizer currentValue)
    {
      if (!operation.ArgumentExists("TableTypeFtsTokenizer"))
        return currentValue;

      return (SQLiteFtsTokenizer)operation.GetArgumentValue("TableTypeFtsTokenizer");
    }
  }
}
