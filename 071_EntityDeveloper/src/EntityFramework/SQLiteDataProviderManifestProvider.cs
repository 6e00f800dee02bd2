/*
 * Maps SQLite column types to and from Entity Framework primitive types for the System.Data.SQLite
 * provider. When reading a database, ManifestizeDataType normalizes a column's declared type and
 * CLR type into a manifest store type. GetSSDLTypeName goes the other way: it picks a store type
 * name for a model type and sets facets the chosen type does not use to -1. Store types are
 * requested by name through GetEdmPrimitiveType, while EdmPrimitiveTypes caches the manifest's
 * type list.
 */
#pragma warning disable 612, 618
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace EntityDeveloper.EntityFramework
{
    public class SQLiteDataProviderManifestProvider : EfManifestProvider
    {
        /// <summary>
        /// Static, so the list is shared by every instance and kept once built.
        /// </summary>
        private static List<StoragePrimitiveType> _storePrimitiveTypes;

        public override string InvariantProviderName
        {
            get { return "System.Data.SQLite"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "ISO8601"; }
        }

        public override List<StoragePrimitiveType> EdmPrimitiveTypes
        {
            get
            {
                // Built on first access. The converted manifest is tried first, and parsing is
                // used only when conversion yields no types.
                if (_storePrimitiveTypes == null)
                {
                    _storePrimitiveTypes = ConvertProviderManifest();
                    if (_storePrimitiveTypes.Count == 0)
                        _storePrimitiveTypes = ParseProviderManifest();
                }

                return _storePrimitiveTypes;                
            }
        }

        protected override string ProviderManifestText
        {
            get { return Properties.Resources.SQLiteProviderManifest; }
        }

        public override StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
        {
            // String kinds go to varchar here rather than through the base lookup.
            if (primitiveTypeKind == EntityDataType.String)
                return GetEdmPrimitiveType("varchar");

            return base.GetEdmPrimitiveType(primitiveTypeKind);
        }

        public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
        {
            string serverDataType = dbColumn.ServerDataType;
            Type dataType = dbColumn.DataType;
            
            // Trace: 'INTEGER NOT NULL' loses its suffix case-insensitively, is trimmed and
            // lowered to 'integer', and returns the integer type before the CLR type is consulted.
            if (serverDataType.EndsWith(" NOT NULL", StringComparison.InvariantCultureIgnoreCase))
                serverDataType = ModelUtils.ReplaceString(serverDataType, " NOT NULL", string.Empty, StringComparison.InvariantCultureIgnoreCase);

            serverDataType = serverDataType.Trim().ToLower();            

            // This runs after lowering, so 'AUTO_INCREMENT INT' becomes 'int' and then maps by CLR
            // type, for example Int32 to int.
            if (serverDataType.StartsWith("auto_increment ", StringComparison.InvariantCultureIgnoreCase))
                serverDataType = ModelUtils.ReplaceString(serverDataType, "auto_increment ", string.Empty, StringComparison.InvariantCultureIgnoreCase);

            serverDataType = serverDataType.Trim().ToLower();

            // A declared integer overrides the CLR type, so an Int32 column declared integer still
            // maps to integer.
            if (serverDataType.ToLowerInvariant() == "integer")
                return GetEdmPrimitiveType("integer");
            
            // Array types are tested before scalars. CLR types are checked in this order and the
            // first match wins; unsigned types share their signed mapping.
            if (dataType == typeof (byte[]) || dataType == typeof(sbyte[]) || dataType == typeof(Int16[]) || dataType == typeof(Int32[]) || dataType == typeof(Int64[]))
                return GetEdmPrimitiveType("blob");

            if (dataType == typeof (Boolean))
                return GetEdmPrimitiveType("bit");
            
            if (dataType == typeof (byte) || dataType == typeof(sbyte))
                return GetEdmPrimitiveType("tinyint");

            if (dataType == typeof (Int16) || dataType == typeof(UInt16))
                return GetEdmPrimitiveType("smallint");

            if (dataType == typeof (Int32) || dataType == typeof(UInt32))
                return GetEdmPrimitiveType("int");

            if (dataType == typeof (long) || dataType == typeof (ulong))
                return GetEdmPrimitiveType("integer");

            if (dataType == typeof (double))
                return GetEdmPrimitiveType("float");

            if (dataType == typeof (float))
                return GetEdmPrimitiveType("real");

            if (dataType == typeof (decimal))
                return GetEdmPrimitiveType("decimal");

            if (dataType == typeof (Guid))
                return GetEdmPrimitiveType("uniqueidentifier");

            if (dataType == typeof (DateTime) || dataType == typeof(DateTimeOffset) || dataType == typeof(TimeSpan))
                return GetEdmPrimitiveType("datetime");

            if (dataType == typeof(char))
                return GetEdmPrimitiveType("char");

            // Only string columns use the declared name. Char, nchar and nvarchar keep their kind,
            // and any other name, such as text, falls to varchar.
            if (dataType == typeof (string))
            {
                switch (serverDataType.ToLowerInvariant())
                {
                    case "char":    return GetEdmPrimitiveType("char");
                    case "nchar":   return GetEdmPrimitiveType("nchar");
                    case "nvarchar": return GetEdmPrimitiveType("nvarchar");
                    default:        return GetEdmPrimitiveType("varchar");
                }
            }

            // Null when no CLR type matched, including when DataType is null.
            return null;
        }

        public override string ManifestizeDefaultValue(StoragePrimitiveType primitiveType, string defaultValue)
        {
            // A null default stays null without the type being checked.
            if (defaultValue == null)
                return defaultValue;            

            // DateTime defaults are dropped by returning null; other kinds defer to the base
            // class.
            switch (primitiveType.EntityDataType)
            {
                case EntityDataType.DateTime:
                    return null;
            }

            return base.ManifestizeDefaultValue(primitiveType, defaultValue);
        }

        public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
        {
            // Identity columns always become integer, whatever the model type, with precision,
            // scale and length set to -1.
            if (typeInfo.IsIdentity)
            {
                typeInfo.Precision = -1;
                typeInfo.Scale = -1;
                typeInfo.MaxLength = -1;

                return "integer";
            }

            // Facets the chosen type cannot use are set to -1. Decimal keeps precision and scale,
            // and string keeps MaxLength.
            switch (typeName)
            {
                case EntityDataType.Binary:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "blob";
                case EntityDataType.Boolean:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "bit";
                case EntityDataType.Byte:
                case EntityDataType.SByte:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "tinyint";
                case EntityDataType.Int16:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "smallint";      
                case EntityDataType.Int32:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "int";
                case EntityDataType.Int64:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "integer";
                case EntityDataType.Decimal:
                    typeInfo.MaxLength = -1;
                    return "decimal";
                case EntityDataType.Double:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "float";
                case EntityDataType.Single:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "real";
                case EntityDataType.Guid:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "uniqueidentifier";      
                case EntityDataType.DateTime:
                case EntityDataType.DateTimeOffset:
                case EntityDataType.Time:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "datetime";
                case EntityDataType.String:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    // Example: fixed-length non-Unicode gives char, and variable-length Unicode
                    // gives nvarchar.
                    if (typeInfo.IsFixedLength)
                    {
                        return typeInfo.IsUnicode ? "nchar" : "char";
                    }
                    return typeInfo.IsUnicode ? "nvarchar" : "varchar";
                default:
                    // Any other model type is rejected with an ArgumentException.
                    throw new ArgumentException("typeName");
            }
        }
    }
}
