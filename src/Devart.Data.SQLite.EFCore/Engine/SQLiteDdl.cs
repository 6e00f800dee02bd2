using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteObjectFactory : DbObjectFactory
  {
    public static readonly SQLiteObjectFactory Instance = new SQLiteObjectFactory();

    public override DbTable CreateTable() { return new SQLiteTable(); }
    public override DbColumn CreateColumn() { return new SQLiteColumn(); }
  }

  // SQLite identifiers: double-quoted unless quoting is turned off.
  internal static class SQLiteEntityUtils
  {
    public static string QuoteIfNeed(string name)
    {
      if (EntityConfig.Workarounds.DisableQuoting)
        return name;
      // Embedded double quotes are doubled, so a"b becomes "a""b". With DisableQuoting the name
      // goes out exactly as written.
      return "\"" + name.Replace("\"", "\"\"") + "\"";
    }

    public static string UnQuote(string name)
    {
      // Accepts the three quoting forms SQLite reads. Only doubled double quotes are undoubled,
      // whatever the outer quote. Null and names shorter than 2 characters come back unchanged.
      if (name != null && name.Length >= 2 && (name[0] == '"' && name[name.Length - 1] == '"' || name[0] == '[' && name[name.Length - 1] == ']' || name[0] == '`' && name[name.Length - 1] == '`'))
        return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
      return name;
    }
  }
}
