// Own code: parameters, quoting and literals a provider gives the SQL writers (Devart.Common.Entity).
using System.Collections.Generic;
using System.Data;

namespace Devart.Common.Entity
{
    // Turns values of a statement into the provider's parameters, named p0, p1, ...
    internal abstract class ParameterBinder
    {
        private readonly List<DbParameterBase> parameters = new List<DbParameterBase>();

        public List<DbParameterBase> Parameters
        {
            get { return parameters; }
        }

        public abstract string ParameterPrefix { get; }

        protected abstract DbParameterBase CreateParameter();

        public DbParameterBase AddParameter(ConstantExpression node)
        {
            return AddParameter(node.Value, DbTypeOf(node.PrimitiveTypeKind));
        }

        public DbParameterBase AddParameter(object value, DbType dbType)
        {
            DbParameterBase parameter = CreateParameter();
            // The name comes from the count before the add, so names run p0, p1, ... in list
            // order; removing an entry from Parameters would let the next name repeat one already
            // handed out.
            parameter.ParameterName = "p" + parameters.Count;
            // For a null value DbType is left at the provider's default, since a null has no kind
            // to map.
            if (value != null)
                parameter.DbType = dbType;
            // A null value is stored as DBNull.Value.
            parameter.Value = value ?? System.DBNull.Value;
            parameters.Add(parameter);
            return parameter;
        }

        internal static DbType DbTypeOf(SqlPrimitiveKind kind)
        {
            switch (kind)
            {
                case SqlPrimitiveKind.Binary: return DbType.Binary;
                case SqlPrimitiveKind.Boolean: return DbType.Boolean;
                case SqlPrimitiveKind.Byte: return DbType.Byte;
                case SqlPrimitiveKind.DateTime: return DbType.DateTime;
                case SqlPrimitiveKind.DateTimeOffset: return DbType.DateTimeOffset;
                case SqlPrimitiveKind.Decimal: return DbType.Decimal;
                case SqlPrimitiveKind.Double: return DbType.Double;
                case SqlPrimitiveKind.Guid: return DbType.Guid;
                case SqlPrimitiveKind.Single: return DbType.Single;
                case SqlPrimitiveKind.SByte: return DbType.SByte;
                case SqlPrimitiveKind.Int16: return DbType.Int16;
                case SqlPrimitiveKind.Int32: return DbType.Int32;
                case SqlPrimitiveKind.Int64: return DbType.Int64;
                case SqlPrimitiveKind.Time: return DbType.Time;
                // Any kind not listed, String included, maps to DbType.String.
                default: return DbType.String;
            }
        }
    }

    // The provider's way to write a literal value into SQL text.
    internal abstract class ProviderOperators
    {
        public abstract string FormatLiteral(ConstantExpression node);
    }

    // The provider's quoting of column names and aliases.
    internal abstract class PropertyNameMapper
    {
        public abstract string QuoteColumn(string name);

        public virtual string GetAlias(string name)
        {
            // Unless overridden, an alias is quoted exactly like a column name.
            return QuoteColumn(name);
        }
    }
}
