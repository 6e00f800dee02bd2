namespace Devart.Common
{
    internal static class Utils
    {
        // Set by the design-time designers when a component is opened in a designer.
        internal static bool DesignMode;

        internal static void CheckArgumentNull(object value, string name)
        {
            if (value == null)
                throw new System.ArgumentNullException(name);
        }

        internal static bool IsEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        internal static bool IsNull(object value)
        {
            // DBNull.Value counts as null too.
            return value == null || value == System.DBNull.Value;
        }

        internal static bool IsNumber(string value)
        {
            // An empty or null string gives false. Signs and separators make it false, since
            // char.IsDigit accepts only decimal digits.
            if (string.IsNullOrEmpty(value))
                return false;
            foreach (char c in value)
                if (!char.IsDigit(c))
                    return false;
            return true;
        }

        internal static bool Compare(string first, string second, bool ignoreCase)
        {
            // null and "" compare equal.
            return string.Compare(first ?? "", second ?? "", ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal) == 0;
        }

        internal static System.Collections.Hashtable CreateHashtable(bool ignoreCase)
        {
            return ignoreCase ? new System.Collections.Hashtable(System.StringComparer.OrdinalIgnoreCase) : new System.Collections.Hashtable();
        }

        internal static bool TryGetValue<T>(System.Collections.IDictionary table, object key, out T value)
        {
            // A null key gives false instead of reaching the Hashtable. A stored value of another
            // type makes the cast throw InvalidCastException.
            if (key != null && table.Contains(key))
            {
                value = (T)table[key];
                return true;
            }
            value = default(T);
            return false;
        }

        // The digits from position on; position ends at the first non-digit.
        internal static int TryParseInt(string text, ref int position)
        {
            int result = 0;
            // With no digit at position, it returns 0 and position is unchanged. Example: "ab12c"
            // from 2 returns 12 and leaves position at 4.
            while (position < text.Length && char.IsDigit(text[position]))
            {
                result = result * 10 + (text[position] - '0');
                position++;
            }
            return result;
        }

        // The items of a list separated by ';' or ','; an item in the quote symbols keeps its separators.
        internal static string[] SplitItems(string text, char[] quoteSymbols)
        {
            var items = new System.Collections.Generic.List<string>();
            var item = new System.Text.StringBuilder();
            // '\0' means the scan is outside quotes.
            char quote = '\0';
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    item.Append(c);
                    // Only the symbol that opened the quote closes it. Other quote symbols inside
                    // are kept as plain characters.
                    if (c == quote)
                        quote = '\0';
                }
                else if (quoteSymbols != null && System.Array.IndexOf(quoteSymbols, c) >= 0)
                {
                    quote = c;
                    item.Append(c);
                }
                else if (c == ';' || c == ',')
                {
                    // Items are trimmed and empty ones dropped, and quote symbols stay in the
                    // item. "a;;b, c" gives "a", "b" and "c".
                    if (item.ToString().Trim().Length > 0)
                        items.Add(item.ToString().Trim());
                    item.Length = 0;
                }
                else
                    item.Append(c);
            }
            // The last item has no separator after it. An unclosed quote takes the rest of the
            // text into that item.
            if (item.ToString().Trim().Length > 0)
                items.Add(item.ToString().Trim());
            return items.ToArray();
        }

        internal static string ByteArrayToHexString(byte[] bytes)
        {
            var text = new System.Text.StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                text.Append(b.ToString("X2"));
            return text.ToString();
        }

        internal static object GetWeakTarget(System.WeakReference reference)
        {
            return reference == null ? null : reference.Target;
        }

        internal static void SetWeakTarget(ref System.WeakReference reference, object target)
        {
            // A null target stores no reference, so GetWeakTarget returns null for it.
            reference = target == null ? null : new System.WeakReference(target);
        }

        internal static void CheckConnectionOpen(System.Data.Common.DbConnection connection)
        {
            if (connection == null || connection.State != System.Data.ConnectionState.Open)
                throw new System.InvalidOperationException("Connection must be opened.");
        }
    }
}
