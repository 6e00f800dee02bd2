using System.Text.RegularExpressions;

namespace Devart.Data.PostgreSql
{
    // Quoting of PostgreSQL names and literals.
    public static class PgSqlUtils
    {
        /// <summary>
        /// Names that stay as written unquoted: a lowercase letter or underscore, then lowercase
        /// letters, digits, _ or $. UserId fails and gets quoted.
        /// </summary>
        private static readonly Regex PlainName = new Regex("^[a-z_][a-z0-9_$]*$");

        public static bool IsQuoted(string name)
        {
            // A lone double quote does not count as quoted; two characters are needed.
            return name != null && name.Length >= 2 && name[0] == '"' && name[name.Length - 1] == '"';
        }

        public static string QuoteName(string name)
        {
            if (IsQuoted(name))
                return name;
            // Embedded quotes are doubled: a"b becomes "a""b".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public static string QuoteIdentifier(string name)
        {
            return QuoteName(name);
        }

        // A name the server would fold or not parse unquoted is quoted.
        public static string QuoteIfNeed(string name)
        {
            if (string.IsNullOrEmpty(name) || IsQuoted(name) || PlainName.IsMatch(name))
                return name;
            return QuoteName(name);
        }

        public static string UnQuoteName(string name)
        {
            if (!IsQuoted(name))
                return name;
            return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
        }

        public static string QuoteLiteral(string text)
        {
            // Single quotes are doubled: it's becomes 'it''s'. A null text throws.
            return "'" + text.Replace("'", "''") + "'";
        }
    }
}
