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
            parameter.ParameterName = "p" + parameters.Count;
            if (value != null)
                parameter.DbType = dbType;
            parameter.Value = value ?? System.DBNull.Value;
            parameters.Add(parameter);
            return parameter;
        }

        internal static DbType DbTypeOf(PrimitiveTypeKind2 kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind2.Binary: return DbType.Binary;
                case PrimitiveTypeKind2.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind2.Byte: return DbType.Byte;
                case PrimitiveTypeKind2.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind2.DateTimeOffset: return DbType.DateTimeOffset;
                case PrimitiveTypeKind2.Decimal: return DbType.Decimal;
                case PrimitiveTypeKind2.Double: return DbType.Double;
                case PrimitiveTypeKind2.Guid: return DbType.Guid;
                case PrimitiveTypeKind2.Single: return DbType.Single;
                case PrimitiveTypeKind2.SByte: return DbType.SByte;
                case PrimitiveTypeKind2.Int16: return DbType.Int16;
                case PrimitiveTypeKind2.Int32: return DbType.Int32;
                case PrimitiveTypeKind2.Int64: return DbType.Int64;
                case PrimitiveTypeKind2.Time: return DbType.Time;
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
            return QuoteColumn(name);
        }
    }
}
