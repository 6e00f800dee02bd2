using System.Globalization;

namespace System.Data.SqlServerCe
{
  // Converts connection string values (typed or strings such as "yes", "true", "42") to their keyword's type.
  public static class DbConnectionStringUtil
  {
    public static string ConvertToString(object value)
    {
      // Non-strings go through the invariant culture, so 1.5 gives "1.5" on any locale. Null gives
      // "".
      return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static int ConvertToInt32(object value)
    {
      // Text is trimmed and read invariantly: " 42 " gives 42, while "4.2" or "" throws
      // FormatException.
      return value is string ? int.Parse(((string)value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture) : Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    public static bool ConvertToBoolean(object value)
    {
      string text = value as string;
      if (text == null)
        return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
      // Only these four words are accepted, in any case and with blanks around them. "1" or "on"
      // throws.
      switch (text.Trim().ToLowerInvariant())
      {
        case "true": case "yes": return true;
        case "false": case "no": return false;
      }
      throw new ArgumentException("Invalid boolean value: " + text);
    }
  }
}
