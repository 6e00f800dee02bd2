// Own code: the PostgreSQL pieces that part 009's layers call and no part holds: store type codes, server kind
// and version, the SELECT with LIMIT/OFFSET, quoting, literals, parameters, functions and the command batch.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.PostgreSql.Entity
{
    internal enum PgSqlDataType
    {
        Unknown = 0,
        VarChar, Text, Point, Line, LSeg, Box, Path, Polygon, Circle, Json, JsonB,
        Date, Timestamp, TimestampTZ, Interval, Time, TimeTZ,
        /// <summary>
        /// These aliases share the value of the spelling above them, so either name stands for the
        /// same store type.
        /// </summary>
        Jsonb = JsonB,
        TimeStamp = Timestamp,
        TimeStampTZ = TimestampTZ
    }

    internal enum PgSqlServerKind
    {
        PostgreSql,
        Redshift
    }

    internal static class PgSqlExceptions
    {
        public static Exception UnknownServer(PgSqlServerKind kind)
        {
            return new NotSupportedException(string.Format("Unknown server kind '{0}'.", kind));
        }
    }

    // The server version a manifest token names: "PostgreSQL" (any version) or "PostgreSQL, 9.4" / "9.4".
    internal class PgSqlServerVersionProvider
    {
        public static readonly PgSqlServerVersionProvider Default = new PgSqlServerVersionProvider();

        /// <summary>
        /// A null or empty token, or a bare product name, gives version 999.0, so every version
        /// check passes. A number without a dot gets ".0" appended, because Version.TryParse needs
        /// at least two parts: "9" becomes 9.0. Any other text that does not parse throws
        /// ArgumentException naming the token.
        /// </summary>
        public PostgreSqlServerVersion GetVersion(string token)
        {
            PgSqlServerKind kind = PgSqlServerKind.PostgreSql;
            string text = token ?? "";
            // The product prefix is matched without regard to case and then cut off, and leading
            // commas and spaces are trimmed, so "Amazon Redshift, 8.0" gives Redshift 8.0.
            if (text.StartsWith("Amazon Redshift", StringComparison.OrdinalIgnoreCase))
            {
                kind = PgSqlServerKind.Redshift;
                text = text.Substring("Amazon Redshift".Length);
            }
            else if (text.StartsWith("PostgreSQL", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring("PostgreSQL".Length);
            }
            text = text.TrimStart(',', ' ');
            Version version;
            if (text.Length == 0)
                version = new Version(999, 0);
            else if (!Version.TryParse(text.Contains(".") ? text : text + ".0", out version))
                throw new ArgumentException(string.Format("Invalid provider manifest token '{0}'.", token));
            return new PostgreSqlServerVersion(kind, version);
        }
    }

    internal class PgSqlLimitClause : SqlFragment
    {
        public PgSqlLimitClause(SqlFragment offset, SqlFragment limit)
        {
            Offset = offset;
            Limit = limit;
        }

        public SqlFragment Offset { get; private set; }
        public SqlFragment Limit { get; private set; }

        /// <summary>
        /// LIMIT is written before OFFSET. Either part may be null, and with both null nothing is
        /// written.
        /// </summary>
        public override void WriteSql(StringBuilder sql)
        {
            if (Limit != null)
            {
                sql.Append(" LIMIT ");
                Limit.WriteSql(sql);
            }
            if (Offset != null)
            {
                sql.Append(" OFFSET ");
                Offset.WriteSql(sql);
            }
        }
    }

    internal class PgSqlSelectStatement : SelectStatement
    {
        public PgSqlSelectStatement(PgSqlExpressionTranslator translator) : base(translator)
        {
        }

        public PgSqlLimitClause LimitClause { get; set; }

        /// <summary>
        /// This is true whenever a clause object is set, even if both its parts are null.
        /// </summary>
        public override bool HasLimit
        {
            get { return LimitClause != null; }
        }

        protected override void WriteTail(StringBuilder sql)
        {
            if (LimitClause != null)
                LimitClause.WriteSql(sql);
        }
    }

    internal class PgSqlFunctionTranslator : FunctionTranslator
    {
        public PgSqlFunctionTranslator(PgSqlExpressionTranslator translator) : base(translator)
        {
        }
    }

    internal class PgSqlKeyProvider : ProviderOperators
    {
        public static readonly PgSqlKeyProvider Instance = new PgSqlKeyProvider();

        /// <summary>
        /// Single quotes in strings are doubled: it's becomes 'it''s'. DateTime keeps six
        /// fractional digits. Everything else uses the invariant culture, so 1.5 stays "1.5" under
        /// any current culture.
        /// </summary>
        public override string FormatLiteral(ConstantExpression node)
        {
            object value = node.Value;
            if (value == null)
                return "NULL";
            if (value is bool)
                return (bool)value ? "TRUE" : "FALSE";
            if (value is string)
                return "'" + ((string)value).Replace("'", "''") + "'";
            if (value is DateTime)
                return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) + "'";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    internal class PgSqlQuotingProvider : PropertyNameMapper
    {
        public static readonly PgSqlQuotingProvider Instance = new PgSqlQuotingProvider();

        public override string QuoteColumn(string name)
        {
            // Embedded double quotes are doubled: a"b becomes "a""b". The name must not be null.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }

    internal class PgSqlParameterBinder : ParameterBinder
    {
        public override string ParameterPrefix
        {
            // Parameters appear in SQL as :name, as in the queries of the load command.
            get { return ":"; }
        }

        protected override DbParameterBase CreateParameter()
        {
            return new PgSqlParameter();
        }
    }

    internal class PgSqlCommandBatch : CommandBatch
    {
        public PgSqlCommandBatch(BatchController controller) : base(controller)
        {
        }

        protected override BatchCommand CreateBatch(DbConnectionBase connection, List<EntityCommand> commands)
        {
            return new PgSqlBatchCommand(connection, commands);
        }
    }

    internal class PgSqlBatchCommand : BatchCommand
    {
        public PgSqlBatchCommand(DbConnectionBase connection, List<EntityCommand> commands) : base(connection, commands)
        {
        }

        protected override DbCommand CreateCommand(DbConnectionBase connection)
        {
            return new PgSqlCommand(null, (PgSqlConnection)connection);
        }

        protected override string RenameParameter(string name, int command)
        {
            // The command's index keeps parameters of different commands in one batch apart: p in
            // command 2 becomes b2_p.
            return "b" + command + "_" + name;
        }
    }
}

namespace Devart.Common.Entity
{
    using System.Data.Metadata.Edm;

    internal static class PrimitiveTypeDetector
    {
        /// <summary>
        /// For a type that is not primitive, this returns false and leaves kind at its default.
        /// </summary>
        public static bool TryGetPrimitiveTypeKind(TypeUsage type, out PrimitiveTypeKind kind)
        {
            var primitive = type.EdmType as PrimitiveType;
            kind = primitive != null ? primitive.PrimitiveTypeKind : default(PrimitiveTypeKind);
            return primitive != null;
        }
    }
}
