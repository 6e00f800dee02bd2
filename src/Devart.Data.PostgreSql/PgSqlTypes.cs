using System.Collections.Generic;

namespace Devart.Data.PostgreSql
{
    // The PgSqlType of a server type name, as the server's catalog or the client (timestamp, time) spells it.
    internal static class PgSqlTypes
    {
        /// <summary>
        /// Keys match case-sensitively, so names must be lowercase as the server reports them;
        /// record maps to Row.
        /// </summary>
        private static readonly Dictionary<string, PgSqlType> ByName = new Dictionary<string, PgSqlType>
        {
            { "bigint", PgSqlType.BigInt }, { "integer", PgSqlType.Int }, { "smallint", PgSqlType.SmallInt },
            { "real", PgSqlType.Real }, { "double precision", PgSqlType.Double }, { "numeric", PgSqlType.Numeric },
            { "money", PgSqlType.Money }, { "text", PgSqlType.Text }, { "character varying", PgSqlType.VarChar },
            { "character", PgSqlType.Char }, { "bytea", PgSqlType.ByteA }, { "boolean", PgSqlType.Boolean },
            { "date", PgSqlType.Date }, { "time without time zone", PgSqlType.Time }, { "time with time zone", PgSqlType.TimeTZ },
            { "timestamp without time zone", PgSqlType.TimeStamp }, { "timestamp with time zone", PgSqlType.TimeStampTZ },
            { "timestamp", PgSqlType.TimeStamp }, { "time", PgSqlType.Time },
            { "interval", PgSqlType.Interval }, { "uuid", PgSqlType.Uuid }, { "json", PgSqlType.Json }, { "jsonb", PgSqlType.JsonB },
            { "xml", PgSqlType.Xml }, { "bit", PgSqlType.Bit }, { "bit varying", PgSqlType.VarBit }, { "cidr", PgSqlType.CIdr },
            { "inet", PgSqlType.Inet }, { "macaddr", PgSqlType.MacAddr }, { "macaddr8", PgSqlType.MacAddr8 },
            { "int4range", PgSqlType.IntRange }, { "int8range", PgSqlType.BigIntRange }, { "numrange", PgSqlType.NumericRange },
            { "daterange", PgSqlType.DateRange }, { "tsrange", PgSqlType.TimeStampRange }, { "tstzrange", PgSqlType.TimeStampTZRange },
            { "point", PgSqlType.Point }, { "line", PgSqlType.Line }, { "lseg", PgSqlType.LSeg }, { "box", PgSqlType.Box },
            { "path", PgSqlType.Path }, { "polygon", PgSqlType.Polygon }, { "circle", PgSqlType.Circle }, { "record", PgSqlType.Row }
        };

        internal static PgSqlType FromName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return PgSqlType.Unknown;
            // This is checked before modifiers are removed, so numeric(10,2)[] is Array.
            if (name.EndsWith("[]"))
                return PgSqlType.Array;
            int modifiers = name.IndexOf('(');
            // Removes the first parenthesized modifier wherever it stands: character varying(20)
            // becomes character varying, and timestamp(3) with time zone becomes timestamp with
            // time zone.
            if (modifiers >= 0)
                name = name.Substring(0, modifiers).TrimEnd() + name.Substring(name.IndexOf(')') + 1);
            PgSqlType type;
            // Any name not in the table, such as INTEGER or a user type, gives Unknown.
            return ByName.TryGetValue(name, out type) ? type : PgSqlType.Unknown;
        }
    }
}
