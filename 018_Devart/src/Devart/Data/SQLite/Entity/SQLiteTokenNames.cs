/*
 * Two internal string tokens, each spelled like its constant name.
 */
namespace Devart.Data.SQLite.Entity
{
  internal static class SQLiteTokenNames
  {
    internal const string SQLite = "SQLite";
    internal const string NonBinaryGuid = "NonBinaryGuid";
  }
}
