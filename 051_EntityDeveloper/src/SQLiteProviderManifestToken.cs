/*
 * Builds a manifest token of the form "SQLite, <version>" (for example "SQLite, 3.8") and
 * recognises tokens by a case-insensitive "SQLite" prefix.
 */
using System;

namespace EntityDeveloper
{
  internal class SQLiteProviderManifestToken : ProviderManifestToken
  {
    public SQLiteProviderManifestToken(Version version)
    {
      token = "SQLite, " + version.ToString();
    }

    public static bool IsValidToken(string token)
    {
      return token.StartsWith("SQLite", StringComparison.OrdinalIgnoreCase);
    }
  }
}
