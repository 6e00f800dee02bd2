/*
 * Quotes and unquotes SQLite identifiers through SQLiteUtils, and maps type-name aliases to one
 * lower-case canonical name.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  #region SQLiteSqlUtilities

  internal static class SQLiteSqlUtilities
  {
    public static string QuoteIfNeeded(string name)
    {
      // The naming configuration can switch quoting off entirely, in which case names are returned
      // unchanged.
      if (EntityProviderConfig.Naming.DisableQuoting)
        return name;

      return SQLiteUtils.QuoteIfNeed(name);
    }

    public static string UnquoteName(string name)
    {
      return SQLiteUtils.UnQuoteName(name);
    }

    public static string NormalizeTypeName(string typeName)
    {
      // Matching ignores case, and unknown names come back lower-cased. For example, BIGINT gives
      // integer, Float gives double and Text gives text.
      switch (typeName.ToLower())
      {
        case "bit":
        case "yesno":
        case "logical":
        case "bool":
          return "boolean";
        case "bigint":
        case "integer":
        case "autoincrement":
        case "identity":
        case "int64":
        case "long":
          return "integer";
        case "float":
          return "double";
        case "uniqueidentifier":
          return "guid";
        default:
          return typeName.ToLower();
      }
    }
  }
  #endregion
}
