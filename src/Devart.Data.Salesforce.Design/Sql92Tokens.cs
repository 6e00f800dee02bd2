// Own code: the SQL-92 token table (keys in lower case) that SalesforceHelper quotes identifiers by.
using System.Collections.Generic;

namespace Devart.Data.Internal.Parser
{
    internal static class Sql92Tokens
    {
        /// <summary>
        /// Keys are lower case and the dictionary compares them case-sensitively, so a lookup must
        /// lower-case its word first.
        /// </summary>
        public static readonly Dictionary<string, int> Tokens = Create();

        private static Dictionary<string, int> Create()
        {
            // The position in this array is the token value. Appending keeps every value, while
            // inserting or removing shifts all later ones. The punctuation tokens come after the
            // words.
            string[] words =
            {
                "absolute", "action", "add", "all", "allocate", "alter", "and", "any", "are", "as", "asc", "assertion", "at",
                "authorization", "avg", "begin", "between", "bit", "bit_length", "both", "by", "cascade", "cascaded", "case",
                "cast", "catalog", "char", "character", "char_length", "character_length", "check", "close", "coalesce",
                "collate", "collation", "column", "commit", "connect", "connection", "constraint", "constraints", "continue",
                "convert", "corresponding", "count", "create", "cross", "current", "current_date", "current_time",
                "current_timestamp", "current_user", "cursor", "date", "day", "deallocate", "dec", "decimal", "declare",
                "default", "deferrable", "deferred", "delete", "desc", "describe", "descriptor", "diagnostics", "disconnect",
                "distinct", "domain", "double", "drop", "else", "end", "end-exec", "escape", "except", "exception", "exec",
                "execute", "exists", "external", "extract", "false", "fetch", "first", "float", "for", "foreign", "found",
                "from", "full", "get", "global", "go", "goto", "grant", "group", "having", "hour", "identity", "immediate",
                "in", "indicator", "initially", "inner", "input", "insensitive", "insert", "int", "integer", "intersect",
                "interval", "into", "is", "isolation", "join", "key", "language", "last", "leading", "left", "level", "like",
                "local", "lower", "match", "max", "min", "minute", "module", "month", "names", "national", "natural", "nchar",
                "next", "no", "not", "null", "nullif", "numeric", "octet_length", "of", "on", "only", "open", "option", "or",
                "order", "outer", "output", "overlaps", "pad", "partial", "position", "precision", "prepare", "preserve",
                "primary", "prior", "privileges", "procedure", "public", "read", "real", "references", "relative", "restrict",
                "revoke", "right", "rollback", "rows", "schema", "scroll", "second", "section", "select", "session",
                "session_user", "set", "size", "smallint", "some", "space", "sql", "sqlcode", "sqlerror", "sqlstate",
                "substring", "sum", "system_user", "table", "temporary", "then", "time", "timestamp", "timezone_hour",
                "timezone_minute", "to", "trailing", "transaction", "translate", "translation", "trim", "true", "union",
                "unique", "unknown", "update", "upper", "usage", "user", "using", "value", "values", "varchar", "varying",
                "view", "when", "whenever", "where", "with", "work", "write", "year", "zone",
                "(", ")", ",", ".", ";", "*", "+", "-", "/", "=", "<", ">", "<=", ">=", "<>", "||", "?", ":"
            };
            Dictionary<string, int> tokens = new Dictionary<string, int>();
            for (int i = 0; i < words.Length; i++)
                tokens[words[i]] = i + 1;
            return tokens;
        }
    }
}
