using System.Globalization;

namespace Devart.SSIS.Salesforce
{
  internal static class MessageFormatter
  {
    /// <summary>
    /// Uses the current culture, so numbers and dates follow the user's locale.
    /// </summary>
    public static string Format(string format, params object[] args)
    {
      return string.Format(CultureInfo.CurrentCulture, format, args);
    }
  }
}
