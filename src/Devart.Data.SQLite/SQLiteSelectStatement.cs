using System;
using System.Collections.ObjectModel;
using System.Text;
using Devart.Common;

namespace Devart.Data.SQLite
{
    // A SELECT statement split into its text before the ORDER BY clause (at the outer level) and its ordering items.
    public class SQLiteSelectStatement
    {
        private readonly string body;
        private readonly OrderByItems orderBy = new OrderByItems();

        private SQLiteSelectStatement(string body)
        {
            this.body = body;
        }

        public OrderByItems OrderBy
        {
            get { return orderBy; }
        }

        public static SQLiteSelectStatement Parse(string text, ParserBehavior behavior)
        {
            // Trim runs first so that a trailing semicolon after spaces is reached: "select 1; "
            // becomes "select 1".
            text = text.Trim().TrimEnd(';');
            int orderBy = -1;
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // Quoted strings and bracketed names are skipped whole, so words and parentheses
                // inside them do not count. A doubled quote simply opens a new run. An unclosed
                // quote ends the scan.
                if (c == '\'' || c == '"' || c == '`' || c == '[')
                {
                    char close = c == '[' ? ']' : c;
                    i = text.IndexOf(close, i + 1);
                    if (i < 0)
                        break;
                }
                else if (c == '(')
                    depth++;
                else if (c == ')')
                    depth--;
                else if (depth == 0 && IsWord(text, i, "ORDER"))
                {
                    // 5 is the length of ORDER. Any amount of whitespace may separate ORDER from
                    // BY.
                    int by = i + 5;
                    while (by < text.Length && char.IsWhiteSpace(text[by]))
                        by++;
                    if (IsWord(text, by, "BY"))
                        orderBy = i;
                }
            }
            if (orderBy < 0)
                return new SQLiteSelectStatement(text);
            var statement = new SQLiteSelectStatement(text.Substring(0, orderBy).TrimEnd());
            // With SkipOrderBy the clause is still cut from the body but no items are kept, so
            // ToString gives the statement unordered.
            if ((behavior & ParserBehavior.SkipOrderBy) == 0)
            {
                // ORDER contains no "BY", so the first BY from the ORDER position is the keyword
                // itself.
                string items = text.Substring(text.IndexOf("BY", orderBy, StringComparison.OrdinalIgnoreCase) + 2);
                foreach (string item in SplitTopLevel(items))
                    statement.orderBy.Add(item.Trim());
            }
            return statement;
        }

        private static bool IsWord(string text, int i, string word)
        {
            // Case-insensitive, and bounded by characters other than letters, digits or
            // underscores: ORDERS and REORDER do not match ORDER.
            return i + word.Length <= text.Length && string.Compare(text, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                && (i == 0 || !char.IsLetterOrDigit(text[i - 1]) && text[i - 1] != '_')
                && (i + word.Length == text.Length || !char.IsLetterOrDigit(text[i + word.Length]) && text[i + word.Length] != '_');
        }

        /// <summary>
        /// Only commas outside parentheses split: "a, f(b, c)" gives "a" and " f(b, c)".
        /// </summary>
        private static string[] SplitTopLevel(string text)
        {
            var items = new Collection<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '(')
                    depth++;
                else if (text[i] == ')')
                    depth--;
                else if (text[i] == ',' && depth == 0)
                {
                    items.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            items.Add(text.Substring(start));
            var result = new string[items.Count];
            items.CopyTo(result, 0);
            return result;
        }

        public override string ToString()
        {
            var text = new StringBuilder(body);
            if (orderBy.Count > 0)
                text.Append(" ORDER BY ").Append(string.Join(", ", orderBy));
            return text.ToString();
        }

        public class OrderByItems : Collection<string>
        {
            // An ordering item: an expression (a sort expression may carry its own ASC or DESC), descending when set.
            public void Add(string expression, bool descending)
            {
                // DESC is appended after a space: "Name" with descending gives "Name DESC".
                Add(descending ? expression + " DESC" : expression);
            }
        }
    }
}
