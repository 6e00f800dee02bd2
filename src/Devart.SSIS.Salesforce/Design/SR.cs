using System.Globalization;

namespace Devart.SSIS.Salesforce.Design
{
  // The editors' messages: the text given is the message, filled with the arguments.
  internal static class SR
  {
    public static string GetString(string text, params object[] args)
    {
      return string.Format(CultureInfo.CurrentCulture, text, args);
    }
  }
}
