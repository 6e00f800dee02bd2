/*
 * Table metadata for SQLite extending DbTable with an SQLiteTableType and an SQLiteFtsTokenizer,
 * both plain settable properties starting at their types' default values.
 */
namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteTable : Devart.Common.Entity.DbTable
  {
    private SQLiteTableType tableType;
    private SQLiteFtsTokenizer ftsTokenizer;

    public SQLiteTable()
    {
    }

    public SQLiteTableType TableType
    {
      get { return this.tableType; }
      set { this.tableType = value; }
    }

    public SQLiteFtsTokenizer FtsTokenizer
    {
      get { return this.ftsTokenizer; }
      set { this.ftsTokenizer = value; }
    }
  }
}
