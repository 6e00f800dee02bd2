using System;
using System.Data;
using System.Data.Common;
using Devart.Common;
using NpgsqlTypes;

namespace Devart.Data.PostgreSql
{
    public class PgSqlParameter : DbParameterBase
    {
        /// <summary>
        /// Unknown means no provider type was chosen, and the type is left to the base copy.
        /// </summary>
        private PgSqlType pgSqlType = PgSqlType.Unknown;

        public PgSqlParameter()
        {
        }

        public PgSqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public PgSqlParameter(string parameterName, PgSqlType type)
        {
            ParameterName = parameterName;
            PgSqlType = type;
        }

        public PgSqlParameter(string parameterName, PgSqlType type, int size) : this(parameterName, type)
        {
            Size = size;
        }

        public PgSqlType PgSqlType
        {
            get { return pgSqlType; }
            set
            {
                pgSqlType = value;
                // Setting Unknown clears IsTypeSet, so it undoes an explicit type.
                IsTypeSet = value != PgSqlType.Unknown;
            }
        }

        protected override void OnDbTypeChanged(DbType type)
        {
            // A DbType set later overrides the provider type; the field is written, not the
            // property, so IsTypeSet stays as the base class left it.
            pgSqlType = PgSqlType.Unknown;
        }

        protected internal override void CopyTo(DbParameter target)
        {
            base.CopyTo(target);
            // Unknown and Row are not mapped, and the target keeps whatever type the base copy
            // gave it. The target must be an NpgsqlParameter, or the cast throws.
            if (pgSqlType != PgSqlType.Unknown && pgSqlType != PgSqlType.Row)
                ((Npgsql.NpgsqlParameter)target).NpgsqlDbType = ToNpgsql(pgSqlType);
        }

        /// <summary>
        /// MacAddr8 has no case and throws ArgumentException, as do Unknown and Row if they reach
        /// here.
        /// </summary>
        private static NpgsqlDbType ToNpgsql(PgSqlType type)
        {
            switch (type)
            {
                // An array is always sent as a text array, whatever its elements.
                case PgSqlType.Array: return NpgsqlDbType.Array | NpgsqlDbType.Text;
                case PgSqlType.BigInt: return NpgsqlDbType.Bigint;
                case PgSqlType.BigIntRange: return NpgsqlDbType.Range | NpgsqlDbType.Bigint;
                case PgSqlType.Bit: return NpgsqlDbType.Bit;
                case PgSqlType.Boolean: return NpgsqlDbType.Boolean;
                case PgSqlType.Box: return NpgsqlDbType.Box;
                case PgSqlType.ByteA: return NpgsqlDbType.Bytea;
                case PgSqlType.CIdr: return NpgsqlDbType.Cidr;
                case PgSqlType.Char: return NpgsqlDbType.Char;
                case PgSqlType.Circle: return NpgsqlDbType.Circle;
                case PgSqlType.Date: return NpgsqlDbType.Date;
                case PgSqlType.DateRange: return NpgsqlDbType.Range | NpgsqlDbType.Date;
                case PgSqlType.Double: return NpgsqlDbType.Double;
                case PgSqlType.Inet: return NpgsqlDbType.Inet;
                case PgSqlType.Int: return NpgsqlDbType.Integer;
                case PgSqlType.IntRange: return NpgsqlDbType.Range | NpgsqlDbType.Integer;
                case PgSqlType.Interval: return NpgsqlDbType.Interval;
                case PgSqlType.Json: return NpgsqlDbType.Json;
                case PgSqlType.JsonB: return NpgsqlDbType.Jsonb;
                case PgSqlType.LSeg: return NpgsqlDbType.LSeg;
                // A large object is passed by its OID.
                case PgSqlType.LargeObject: return NpgsqlDbType.Oid;
                case PgSqlType.Line: return NpgsqlDbType.Line;
                case PgSqlType.MacAddr: return NpgsqlDbType.MacAddr;
                case PgSqlType.Money: return NpgsqlDbType.Money;
                case PgSqlType.Numeric: return NpgsqlDbType.Numeric;
                case PgSqlType.NumericRange: return NpgsqlDbType.Range | NpgsqlDbType.Numeric;
                case PgSqlType.Path: return NpgsqlDbType.Path;
                case PgSqlType.Point: return NpgsqlDbType.Point;
                case PgSqlType.Polygon: return NpgsqlDbType.Polygon;
                case PgSqlType.Real: return NpgsqlDbType.Real;
                case PgSqlType.SmallInt: return NpgsqlDbType.Smallint;
                case PgSqlType.Text: return NpgsqlDbType.Text;
                case PgSqlType.Time: return NpgsqlDbType.Time;
                case PgSqlType.TimeStamp: return NpgsqlDbType.Timestamp;
                case PgSqlType.TimeStampRange: return NpgsqlDbType.Range | NpgsqlDbType.Timestamp;
                case PgSqlType.TimeStampTZ: return NpgsqlDbType.TimestampTz;
                case PgSqlType.TimeStampTZRange: return NpgsqlDbType.Range | NpgsqlDbType.TimestampTz;
                case PgSqlType.TimeTZ: return NpgsqlDbType.TimeTz;
                case PgSqlType.Uuid: return NpgsqlDbType.Uuid;
                case PgSqlType.VarBit: return NpgsqlDbType.Varbit;
                case PgSqlType.VarChar: return NpgsqlDbType.Varchar;
                case PgSqlType.Xml: return NpgsqlDbType.Xml;
            }
            throw new ArgumentException("Unsupported type: " + type);
        }
    }

    public class PgSqlParameterCollection : DbParameterCollectionBase
    {
        /// <summary>
        /// Returns the parameter it adds, so calls can be chained.
        /// </summary>
        public PgSqlParameter Add(PgSqlParameter parameter)
        {
            base.Add(parameter);
            return parameter;
        }

        public PgSqlParameter Add(string parameterName, PgSqlType type)
        {
            return Add(new PgSqlParameter(parameterName, type));
        }

        public PgSqlParameter Add(string parameterName, object value)
        {
            return Add(new PgSqlParameter(parameterName, value));
        }

        public new PgSqlParameter this[int index]
        {
            get { return (PgSqlParameter)GetParameter(index); }
            set { SetParameter(index, value); }
        }

        public new PgSqlParameter this[string parameterName]
        {
            get { return (PgSqlParameter)GetParameter(parameterName); }
            set { SetParameter(parameterName, value); }
        }

        /// <summary>
        /// Parameters the base collection creates are PgSqlParameter, which the typed indexers cast
        /// to.
        /// </summary>
        protected internal override DbParameter CreateParameter()
        {
            return new PgSqlParameter();
        }
    }
}
