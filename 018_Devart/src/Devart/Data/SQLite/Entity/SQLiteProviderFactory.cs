namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// In each of these enums, Default is the first member, value 0, so an unset value means Default.
  /// </summary>
  public enum SQLiteCollation
  {
    Default,
    Binary,
    NoCase,
    RTrim
  }

  public enum SQLiteTableType
  {
    Default,
    Fts3,
    Fts4
  }

  public enum SQLiteFtsTokenizer
  {
    Default,
    Simple,
    Porter
  }
}
