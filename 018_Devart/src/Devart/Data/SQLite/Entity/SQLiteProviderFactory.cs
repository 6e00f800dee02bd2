/*
 * SQLite collation, Fts3/Fts4 table type and tokenizer choices, each with None at zero.
 */
namespace Devart.Data.SQLite.Entity
{
  public enum SQLiteCollation
  {
    None,
    Binary,
    NoCase,
    RTrim
  }

  public enum SQLiteTableType
  {
    None,
    Fts3,
    Fts4
  }

  public enum SQLiteFtsTokenizer
  {
    None,
    Simple,
    Porter
  }
}
