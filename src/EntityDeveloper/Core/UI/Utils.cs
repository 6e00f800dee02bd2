using System;
using System.Collections;

namespace Devart.Common
{
  // Small argument and lookup helpers used by the connection string builders.
  public static class Utils
  {
    public static void CheckArgumentNull(object value, string name)
    {
      if (value == null)
        throw new ArgumentNullException(name);
    }

    /// <summary>
    /// Null and empty compare equal; the comparison is ordinal, optionally ignoring case.
    /// </summary>
    public static bool Compare(string a, string b, bool ignoreCase)
    {
      return string.Compare(a ?? string.Empty, b ?? string.Empty, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0;
    }

    public static bool TryGetValue(Hashtable table, string key, out object value)
    {
      // A null key, a missing key and a key mapped to null all give false, since the Hashtable
      // indexer returns null for a missing key.
      value = key == null ? null : table[key];
      return value != null;
    }
  }
}
