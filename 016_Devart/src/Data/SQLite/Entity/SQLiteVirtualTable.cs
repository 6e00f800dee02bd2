/*
 * Table definition carrying an SQLite table type and a full-text tokenizer. Both stay at their
 * enum defaults unless set, and with a default type the migration generator writes an ordinary
 * CREATE TABLE.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteVirtualTable : TableDefinition
  {
    private SQLiteTableType _tableType;
    private SQLiteFtsTokenizer _tokenizer;

    public SQLiteVirtualTable()
    {
    }

    public SQLiteTableType TableType
    {
      get { return _tableType; }
    }

    public void SetTableType(SQLiteTableType value)
    {
      _tableType = value;
    }

    public SQLiteFtsTokenizer Tokenizer
    {
      get { return _tokenizer; }
    }

    public void SetTokenizer(SQLiteFtsTokenizer value)
    {
      _tokenizer = value;
    }
  }
}
