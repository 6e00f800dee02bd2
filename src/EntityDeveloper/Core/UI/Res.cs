using System.Collections.Generic;
using System.Globalization;

namespace Devart.Common
{
  // The message texts of the data provider code, by name.
  internal static class Res
  {
    static readonly Dictionary<string, string> texts = new Dictionary<string, string>
    {
      { "KeywordNotSupported", "Keyword not supported: '{0}'." }
    };

    public static string GetString(string name, params object[] args)
    {
      string text;
      // An unknown name is returned as its own text rather than failing.
      if (!texts.TryGetValue(name, out text))
        text = name;
      // Without arguments the text is returned as is, so braces in it are not parsed.
      return args == null || args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, args);
    }
  }
}
