/*
 * Supplies SQLite table and column definition types to DDL generation through one shared instance.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteDdlFactory : DdlFactory
  {
    private SQLiteDdlFactory()
    {
    }

    internal override TableDefinition CreateTableDefinition()
    {
      // Every table is an SQLiteVirtualTable; its default table type yields an ordinary CREATE
      // TABLE.
      return new SQLiteVirtualTable();
    }

    internal override ColumnDefinition CreateColumnDefinition()
    {
      return new SQLiteColumnDefinition();
    }

    public static SQLiteDdlFactory Instance = new SQLiteDdlFactory();
  }
}
