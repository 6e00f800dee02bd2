using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SalesforceServer
{
    // The SOQL the server runs: SELECT <fields | Parent.Field | COUNT()> FROM <object> [WHERE <condition>]
    // [ORDER BY <field> [ASC|DESC] [NULLS FIRST|LAST], ...] [LIMIT n] [OFFSET n]. A condition joins comparisons
    // (=, !=, <>, <, <=, >, >=, LIKE, IN, NOT IN) of a field with a literal (a quoted string, a number, true, false,
    // null, a date or date-time) by AND, OR, NOT and parentheses. Values compare by the field's type.
    internal sealed class Soql
    {
        /// <summary>
        /// Two-character operators come before single ones so "&lt;=" stays one token. Dotted names
        /// such as Account.Name are one token, and a number or date runs on through letters, ':',
        /// '+' and '-', so a date-time with its offset stays whole.
        /// </summary>
        private static readonly Regex TokenPattern = new Regex(@"\s*('(?:\\.|[^'\\])*'|[A-Za-z_][\w.]*|-?\d[\w.:+\-]*|<=|>=|!=|<>|[=<>(),])", RegexOptions.Compiled);
        private readonly Server server;
        private readonly List<string> tokens = new List<string>();
        private int position;
        /// <summary>
        /// With no WHERE every row is kept.
        /// </summary>
        private Func<Dictionary<string, string>, bool> where = r => true;
        /// <summary>
        /// Each key is a field path and whether it sorts descending.
        /// </summary>
        private readonly List<KeyValuePair<string[], bool>> orderBy = new List<KeyValuePair<string[], bool>>();
        private int? limit;
        private int offset;

        private Soql(Server server, string text)
        {
            this.server = server;
            int at = 0;
            // Trailing blanks would leave text that the pattern can't match, because it needs a
            // token after the blanks.
            text = text.TrimEnd();
            while (at < text.Length)
            {
                Match match = TokenPattern.Match(text, at);
                // Match may find a token further on; requiring it to start exactly here stops
                // unknown characters from being skipped.
                if (!match.Success || match.Index != at)
                    throw Server.Malformed("unexpected text at " + at + ": " + text.Substring(at));
                tokens.Add(match.Groups[1].Value);
                at += match.Length;
            }
        }

        public SObjectType Type { get; private set; }
        public List<string[]> Paths { get; } = new List<string[]>();
        public bool Count { get; private set; }

        public static Soql Parse(Server server, string text)
        {
            // Null is read as empty text, which then fails at SELECT.
            Soql query = new Soql(server, text ?? "");
            query.Parse();
            return query;
        }

        private string Peek()
        {
            return position < tokens.Count ? tokens[position] : null;
        }

        private bool Is(string word)
        {
            return string.Equals(Peek(), word, StringComparison.OrdinalIgnoreCase);
        }

        private bool Accept(string word)
        {
            if (!Is(word))
                return false;
            position++;
            return true;
        }

        private void Expect(string word)
        {
            if (!Accept(word))
                throw Server.Malformed("expecting '" + word + "', found '" + (Peek() ?? "end of query") + "'");
        }

        private string Next()
        {
            if (Peek() == null)
                throw Server.Malformed("unexpected end of query");
            return tokens[position++];
        }

        private void Parse()
        {
            Expect("SELECT");
            List<string> names = new List<string>();
            // COUNT counts only when followed by "()"; otherwise it is read as a field name.
            if (Is("COUNT") && position + 2 < tokens.Count && tokens[position + 1] == "(" && tokens[position + 2] == ")")
            {
                position += 3;
                Count = true;
            }
            else
            {
                do
                    names.Add(Next());
                while (Accept(","));
            }
            Expect("FROM");
            // Field names are resolved only now, because Path needs the type named after FROM.
            Type = server.Type(Next());
            foreach (string name in names)
                Paths.Add(Path(name));
            if (Accept("WHERE"))
                where = Or();
            if (Accept("ORDER"))
            {
                Expect("BY");
                do
                {
                    string[] path = Path(Next());
                    bool descending = Accept("DESC");
                    if (!descending)
                        Accept("ASC");
                    // Nulls take their place from Compare: first when ascending and, since the
                    // order is reversed, last when descending.
                    if (Accept("NULLS") && !Accept("FIRST"))
                        Expect("LAST");
                    orderBy.Add(new KeyValuePair<string[], bool>(path, descending));
                }
                while (Accept(","));
            }
            if (Accept("LIMIT"))
                limit = int.Parse(Next(), CultureInfo.InvariantCulture);
            if (Accept("OFFSET"))
                offset = int.Parse(Next(), CultureInfo.InvariantCulture);
            if (Peek() != null)
                throw Server.Malformed("unexpected token: '" + Peek() + "'");
        }

        // A field of the queried object, or Relationship.Field of its parent; spelled as the describe spells it.
        private string[] Path(string name)
        {
            string[] parts = name.Split('.');
            // Contact.LastName on Contact is read as LastName.
            if (parts.Length == 2 && string.Equals(parts[0], Type.Name, StringComparison.OrdinalIgnoreCase))
                parts = new[] { parts[1] };
            if (parts.Length == 1 && Type.Field(parts[0]) != null)
                return new[] { Type.Field(parts[0]).Name };
            // Relationship.Field of the parent, e.g. Account.Name on Contact gives {"Account",
            // "Name"}; deeper paths are rejected.
            if (parts.Length == 2 && Type.Relationship(parts[0]) != null)
            {
                FieldDef reference = Type.Relationship(parts[0]);
                FieldDef field = server.Type(reference.ReferenceTo).Field(parts[1]);
                if (field != null)
                    return new[] { reference.RelationshipName, field.Name };
            }
            throw Server.InvalidField("No such column '" + name + "' on entity '" + Type.Name + "'.");
        }

        private FieldDef FieldOf(string[] path)
        {
            return path.Length == 1 ? Type.Field(path[0]) : server.Type(Type.Relationship(path[0]).ReferenceTo).Field(path[1]);
        }

        private string Value(Dictionary<string, string> row, string[] path)
        {
            if (path.Length == 1)
                return row[path[0]];
            // An empty reference, or one to a deleted parent, gives null.
            Dictionary<string, string> parent = server.Find(row[Type.Relationship(path[0]).Name]);
            return parent == null ? null : parent[path[1]];
        }

        private Func<Dictionary<string, string>, bool> Or()
        {
            Func<Dictionary<string, string>, bool> left = And();
            while (Accept("OR"))
            {
                // The parts are copied into a and b; a lambda that called left would call itself
                // once left was reassigned.
                Func<Dictionary<string, string>, bool> a = left, b = And();
                left = r => a(r) || b(r);
            }
            return left;
        }

        private Func<Dictionary<string, string>, bool> And()
        {
            Func<Dictionary<string, string>, bool> left = Not();
            while (Accept("AND"))
            {
                Func<Dictionary<string, string>, bool> a = left, b = Not();
                left = r => a(r) && b(r);
            }
            return left;
        }

        private Func<Dictionary<string, string>, bool> Not()
        {
            // NOT binds tighter than AND, and AND tighter than OR; both join from the left.
            if (Accept("NOT"))
            {
                Func<Dictionary<string, string>, bool> inner = Not();
                return r => !inner(r);
            }
            if (Accept("("))
            {
                Func<Dictionary<string, string>, bool> inner = Or();
                Expect(")");
                return inner;
            }
            return Comparison();
        }

        private Func<Dictionary<string, string>, bool> Comparison()
        {
            string[] path = Path(Next());
            FieldDef field = FieldOf(path);
            // NOT is allowed only before IN here.
            bool negate = Accept("NOT");
            if (Accept("IN"))
            {
                Expect("(");
                List<string> values = new List<string>();
                do
                    values.Add(Literal());
                while (Accept(","));
                Expect(")");
                // A null in the list matches null values, since two nulls compare equal.
                return r => values.Any(v => Compare(field, Value(r, path), v) == 0) != negate;
            }
            if (negate)
                throw Server.Malformed("expecting IN after NOT");
            string op = Next();
            string literal = Literal();
            switch (op.ToUpperInvariant())
            {
                // "= null" selects nulls and "!= null" selects non-nulls, because only a null
                // equals a null.
                case "=": return r => Compare(field, Value(r, path), literal) == 0;
                case "!=":
                case "<>": return r => Compare(field, Value(r, path), literal) != 0;
                // Ordering comparisons are false when either side is null.
                case "<": return r => Ordered(field, Value(r, path), literal, c => c < 0);
                case "<=": return r => Ordered(field, Value(r, path), literal, c => c <= 0);
                case ">": return r => Ordered(field, Value(r, path), literal, c => c > 0);
                case ">=": return r => Ordered(field, Value(r, path), literal, c => c >= 0);
                case "LIKE":
                    // Regex.Escape leaves % and _ alone, so they can be turned into wildcards
                    // after escaping. A null pattern matches only empty text.
                    Regex pattern = new Regex("^" + Regex.Escape(literal ?? "").Replace("%", ".*").Replace("_", ".") + "$",
                        RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // Null values never match LIKE.
                    return r => Value(r, path) != null && pattern.IsMatch(Value(r, path));
                default:
                    throw Server.Malformed("unknown operator '" + op + "'");
            }
        }

        // A literal's value as text; null for null.
        private string Literal()
        {
            string token = Next();
            if (token.StartsWith("'", StringComparison.Ordinal))
            {
                StringBuilder text = new StringBuilder();
                for (int i = 1; i < token.Length - 1; i++)
                {
                    char c = token[i];
                    if (c == '\\')
                    {
                        // The token pattern pairs each backslash with a following character, so
                        // this index stays before the closing quote.
                        c = token[++i];
                        c = c == 'n' ? '\n' : c == 't' ? '\t' : c == 'r' ? '\r' : c;
                    }
                    text.Append(c);
                }
                return text.ToString();
            }
            if (string.Equals(token, "null", StringComparison.OrdinalIgnoreCase))
                return null;
            if (string.Equals(token, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(token, "false", StringComparison.OrdinalIgnoreCase))
                return token.ToLowerInvariant();
            // Numbers and dates are kept as written and parsed only when compared.
            if (char.IsDigit(token[0]) || token[0] == '-')
                return token;
            throw Server.Malformed("unexpected token: '" + token + "'");
        }

        private static bool Ordered(FieldDef field, string value, string literal, Func<int, bool> test)
        {
            return value != null && literal != null && test(Compare(field, value, literal));
        }

        // Compares two values of a field by its type: numbers and dates by value, ids by their 15-character form,
        // booleans and text case-insensitively. A null equals only a null, and sorts first.
        private static int Compare(FieldDef field, string a, string b)
        {
            // A null sorts before any value.
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            switch (field.Type)
            {
                case "int":
                case "double":
                case "currency":
                case "percent":
                    // Numbers compare by value: "9" < "10", although as text "10" comes first.
                    return double.Parse(a, CultureInfo.InvariantCulture).CompareTo(double.Parse(b, CultureInfo.InvariantCulture));
                case "date":
                case "datetime":
                    // Text without an offset is taken as UTC, and text with one is converted, so a
                    // date and a date-time can compare.
                    DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
                    return DateTime.Parse(a, CultureInfo.InvariantCulture, styles).CompareTo(DateTime.Parse(b, CultureInfo.InvariantCulture, styles));
                case "id":
                case "reference":
                    // Only the first 15 characters count, so 15- and 18-character ids are equal.
                    return string.CompareOrdinal(a.Length > 15 ? a.Substring(0, 15) : a, b.Length > 15 ? b.Substring(0, 15) : b);
                default:
                    return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
            }
        }

        // The rows the query selects, in its order; with all, the deleted rows too.
        public List<Dictionary<string, string>> Run(bool all)
        {
            // With all, deleted rows follow the live ones.
            IEnumerable<Dictionary<string, string>> rows = all ? Type.Rows.Concat(Type.Deleted) : Type.Rows;
            List<Dictionary<string, string>> result = rows.Where(where).ToList();
            // List.Sort is not stable, so rows equal on every key may come out in any order.
            if (orderBy.Count > 0)
                result.Sort((x, y) =>
                {
                    foreach (KeyValuePair<string[], bool> key in orderBy)
                    {
                        int c = Compare(FieldOf(key.Key), Value(x, key.Key), Value(y, key.Key));
                        if (c != 0)
                            return key.Value ? -c : c;
                    }
                    return 0;
                });
            // OFFSET is applied before LIMIT, and both apply after the filter and the sort.
            IEnumerable<Dictionary<string, string>> page = result.Skip(offset);
            if (limit.HasValue)
                page = page.Take(limit.Value);
            return page.ToList();
        }

        public XElement Record(XName name, Dictionary<string, string> row)
        {
            return server.Record(name, Type, row, Paths, Paths.Any(p => p.Length == 1 && p[0] == "Id"));
        }
    }
}
