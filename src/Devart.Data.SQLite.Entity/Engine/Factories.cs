// Own code: the engine chain part 016's SQLite classes plug into: a bootstrap makes the provider factory, that
// the services factory, that a command factory per connection, which hands out the provider's parameter factory
// and literal formatter. Parameters made by the factory are reused for equal values (FindMatchingParameter).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Metadata.Edm;
using System.Globalization;
using System.Text;
using Devart.Common;

namespace Devart.Common.Entity
{
    internal abstract class ProviderBootstrapBase
    {
    }

    internal abstract class EntityProviderBootstrap : ProviderBootstrapBase
    {
        private ProviderFactory factory;

        protected abstract ProviderFactory CreateProviderFactory();

        /// <summary>
        /// Created on first read and kept, so later reads return the same factory.
        /// </summary>
        public ProviderFactory Factory
        {
            get { return factory ?? (factory = CreateProviderFactory()); }
        }
    }

    internal abstract class ProviderFactory
    {
        private EntityServicesFactory services;

        protected ProviderFactory(ProviderBootstrapBase bootstrap)
        {
            Bootstrap = bootstrap;
        }

        public ProviderBootstrapBase Bootstrap { get; private set; }

        protected abstract EntityServicesFactory CreateServicesFactory();

        public EntityServicesFactory Services
        {
            get { return services ?? (services = CreateServicesFactory()); }
        }
    }

    internal abstract class EntityServicesFactory
    {
        protected EntityServicesFactory(ProviderFactory providerFactory)
        {
            ProviderFactory = providerFactory;
        }

        public ProviderFactory ProviderFactory { get; private set; }

        protected abstract EntityCommandFactory CreateEntityCommand(DbConnectionBase connection, List<EntityParameter> parameters);

        public EntityCommandFactory CreateCommandFactory(DbConnectionBase connection, List<EntityParameter> parameters)
        {
            return CreateEntityCommand(connection, parameters);
        }
    }

    // A parameter of a command tree: its name and EDM type.
    internal class EntityParameter
    {
        public EntityParameter(string name, TypeUsage type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public TypeUsage Type { get; private set; }
    }

    internal abstract class EntityCommandFactory
    {
        private ParameterFactory parameters;
        private LiteralFormatter literals;

        protected EntityCommandFactory(DbConnectionBase connection, List<EntityParameter> parameters)
        {
            Connection = connection;
            TreeParameters = parameters;
        }

        public DbConnectionBase Connection { get; private set; }
        public List<EntityParameter> TreeParameters { get; private set; }

        protected abstract ParameterFactory CreateParameterFactory();

        protected abstract LiteralFormatter CreateLiteralFormatter();

        /// <summary>
        /// The parameter factory and the literal formatter are each made once per command factory,
        /// on first use.
        /// </summary>
        public ParameterFactory Parameters
        {
            get { return parameters ?? (parameters = CreateParameterFactory()); }
        }

        public LiteralFormatter Literals
        {
            get { return literals ?? (literals = CreateLiteralFormatter()); }
        }
    }

    /// <summary>
    /// Members must keep the order of the Entity Framework PrimitiveTypeKind, because
    /// EdmTypeMapping.For converts between the two by numeric value.
    /// </summary>
    internal enum EdmPrimitiveKind
    {
        Binary, Boolean, Byte, DateTime, Decimal, Double, Guid, Single, SByte, Int16, Int32, Int64, String, Time, DateTimeOffset
    }

    // The EDM primitive kind a parameter's value is mapped from.
    internal class EdmTypeMapping
    {
        public EdmTypeMapping(EdmPrimitiveKind kind)
        {
            PrimitiveTypeKind = kind;
        }

        public EdmPrimitiveKind PrimitiveTypeKind { get; private set; }

        public static EdmTypeMapping For(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            // Any type that is not primitive is treated as String.
            return new EdmTypeMapping(primitive == null ? EdmPrimitiveKind.String : (EdmPrimitiveKind)(int)primitive.PrimitiveTypeKind);
        }
    }

    // What a provider knows of its connection while it writes commands.
    internal class ConnectionSettings
    {
    }

    internal abstract class ParameterFactory
    {
        protected abstract DbParameterBase CreateParameter();

        protected abstract DbParameterBase FindMatchingParameter(List<DbParameterBase> parameters, DbParameterBase parameter);

        protected abstract void SetParameterValue(DbParameterBase parameter, object value, DbType dbType, EdmTypeMapping emptm);

        /// <summary>
        /// String, and any kind without a case here, maps to DbType.String.
        /// </summary>
        protected virtual DbType GetParameterDbType(DbParameterBase parameter, EdmTypeMapping emptm)
        {
            switch (emptm.PrimitiveTypeKind)
            {
                case EdmPrimitiveKind.Binary: return DbType.Binary;
                case EdmPrimitiveKind.Boolean: return DbType.Boolean;
                case EdmPrimitiveKind.Byte: return DbType.Byte;
                case EdmPrimitiveKind.DateTime: return DbType.DateTime;
                case EdmPrimitiveKind.DateTimeOffset: return DbType.DateTimeOffset;
                case EdmPrimitiveKind.Decimal: return DbType.Decimal;
                case EdmPrimitiveKind.Double: return DbType.Double;
                case EdmPrimitiveKind.Guid: return DbType.Guid;
                case EdmPrimitiveKind.Single: return DbType.Single;
                case EdmPrimitiveKind.SByte: return DbType.SByte;
                case EdmPrimitiveKind.Int16: return DbType.Int16;
                case EdmPrimitiveKind.Int32: return DbType.Int32;
                case EdmPrimitiveKind.Int64: return DbType.Int64;
                case EdmPrimitiveKind.Time: return DbType.Time;
                default: return DbType.String;
            }
        }

        public abstract void CorrectParameterTypes(IEnumerable<DbParameter> batchParameters, ConnectionSettings support);

        public abstract void RemoveNotUsedParameters(IEnumerable<DbParameter> batchParameters, ConnectionSettings support);

        // The parameter of a value in the command's list: an equal one already there, else a new one named p<n>.
        public DbParameterBase Add(List<DbParameterBase> parameters, object value, TypeUsage type)
        {
            // The parameter is filled in completely before the search, so FindMatchingParameter
            // compares the value and type as they would be sent.
            DbParameterBase parameter = CreateParameter();
            // A null value is sent as DBNull. SetParameterValue still receives the original null.
            parameter.Value = value ?? DBNull.Value;
            EdmTypeMapping mapping = EdmTypeMapping.For(type);
            SetParameterValue(parameter, value, GetParameterDbType(parameter, mapping), mapping);
            DbParameterBase match = FindMatchingParameter(parameters, parameter);
            // On a match, the new parameter is dropped and the list is left unchanged.
            if (match != null)
                return match;
            // Names follow the list size, so the third parameter added is p2. They stay unique
            // only while parameters reach this list through Add alone.
            parameter.ParameterName = "p" + parameters.Count.ToString(CultureInfo.InvariantCulture);
            parameters.Add(parameter);
            return parameter;
        }
    }

    // Writes constants as SQL literals; providers change the forms their server reads differently.
    internal abstract class LiteralFormatter
    {
        public string Format(object value, TypeUsage type)
        {
            // The null check comes first, so a null of any type becomes NULL.
            if (value == null || value is DBNull)
                return "NULL";
            if (value is string)
                return FormatString((string)value);
            if (value is bool)
                return (bool)value ? "1" : "0";
            if (value is DateTime)
                return FormatDateTime(value, 0);
            if (value is TimeSpan)
                return FormatTime(value, 0);
            if (value is byte[])
                return FormatBinary(value, 0);
            if (value is Guid)
                return FormatGuid(value, 0);
            if (value is DateTimeOffset)
                return FormatString(((DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss.fffzzz", CultureInfo.InvariantCulture));
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is double)
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            // Integers, decimals and any other type fall back to invariant-culture text, unquoted.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal virtual string FormatString(string value)
        {
            // Quotes inside the value are doubled, so it's becomes 'it''s'.
            return "'" + value.Replace("'", "''") + "'";
        }

        internal abstract string FormatDateTime(object value, int decimals);

        internal abstract string FormatTime(object value, int decimals);

        internal abstract string FormatBinary(object value, int size);

        internal virtual string FormatGuid(object value, int size)
        {
            // Guids are written as quoted text in their default hyphenated form.
            return FormatString(((Guid)value).ToString());
        }

        public static string ToHexString(byte[] value)
        {
            // Two uppercase hex digits are written per byte, so {0x0A, 0xFF} gives "0AFF" and an
            // empty array gives an empty string.
            var hex = new StringBuilder(value.Length * 2);
            foreach (byte b in value)
                hex.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return hex.ToString();
        }
    }

    internal class NamingSettings
    {
        // Names are written as they are, unquoted.
        public bool DisableQuoting { get; set; }
    }

    internal static class EntityProviderConfig
    {
        public static readonly NamingSettings Naming = new NamingSettings();
    }
}
