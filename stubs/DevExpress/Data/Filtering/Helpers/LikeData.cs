// Stand-in for DevExpress Data (not available here), written from its callers.
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering.Helpers
{
    // LIKE patterns: % is any text, _ one character, [x] the character x itself.
    public static class LikeData
    {
        // Makes text match itself literally inside a LIKE pattern.
        public static string Escape(string text)
        {
            if (text == null)
                return null;
            StringBuilder result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == '%' || c == '_' || c == '[')
                    result.Append('[').Append(c).Append(']');
                else
                    result.Append(c);
            }
            return result.ToString();
        }

        public static bool IsMatch(string value, string pattern)
        {
            StringBuilder regex = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '%')
                    regex.Append(".*");
                else if (c == '_')
                    regex.Append('.');
                else if (c == '[' && i + 2 < pattern.Length && pattern[i + 2] == ']')
                {
                    regex.Append(Regex.Escape(pattern[i + 1].ToString()));
                    i += 2;
                }
                else
                    regex.Append(Regex.Escape(c.ToString()));
            }
            regex.Append('$');
            return Regex.IsMatch(value, regex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
