/*
 * Maps column and entity types onto one storage type vocabulary shared by every cloud provider
 * subclass, such as "int", "string" and "datetime". The manifest text comes from a single embedded
 * resource. In it a placeholder provider name is swapped for the subclass's InvariantProviderName,
 * and the primitive type list built from it is cached. ManifestizeDataType reads a database column
 * into a storage type, chiefly by its CLR type. GetSSDLTypeName goes the other way, from an entity
 * type kind to a storage type name plus adjusted facets. Subclasses supply only their names, and
 * every requested version maps to the same default token.
 */
using System;
using System.Collections.Generic;

using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
    public abstract class CloudManifestProvider: EfManifestProvider
    {
        /// <summary>
        /// Static on the abstract class, so one list is shared by all derived cloud providers. It
        /// is built on the first read of EdmPrimitiveTypes, by whichever provider reads it first,
        /// and kept for the life of the process.
        /// </summary>
        private static List<StoragePrimitiveType> _edmPrimitiveTypes;

        public override string GetProviderManifestTokenByVersion(string version)
        {
            // The version is ignored, so every server version yields DefaultProviderManifestToken.
            return DefaultProviderManifestToken;
        }

        public override List<StoragePrimitiveType> EdmPrimitiveTypes
        {
            get
            {
                if (_edmPrimitiveTypes == null)
                {
                    _edmPrimitiveTypes = ParseProviderManifest();
                }

                return _edmPrimitiveTypes;
            }
        }

        protected override string ProviderManifestText
        {
            get
            {
                // Built anew on each read. Replacing the placeholder name lets one resource
                // describe every cloud provider under its own invariant name.
                return Properties.Resources.CloudProviderManifest
                    .Replace("Devart.Data.Unknown", InvariantProviderName);
            }
        }

        public override StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
        {
            // Only binary, datetime and string are looked up here by storage type name; every
            // other entity type kind is resolved by the base class.
            switch (primitiveTypeKind)
            {
                case EntityDataType.Binary:
                    return GetEdmPrimitiveType("binary");
                case EntityDataType.DateTime:
                    return GetEdmPrimitiveType("datetime");
                case EntityDataType.String:
                    return GetEdmPrimitiveType("string");
                default:
                    return base.GetEdmPrimitiveType(primitiveTypeKind);
            }
        }

        public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
        {
            // The CLR type picks the storage type. The server type name is read only for DateTime,
            // where it must be non-null, and selects date or time over datetime.
            string serverDataType = dbColumn.ServerDataType;
            Type dataType = dbColumn.DataType;

            if (dataType == typeof (bool))
            {
                return GetEdmPrimitiveType("boolean");
            }
            else if (dataType == typeof (byte))
            {
                return GetEdmPrimitiveType("byte");
            }
            else if (dataType == typeof (sbyte))
            {
                return GetEdmPrimitiveType("sbyte");
            }
            else if (dataType == typeof (short) || dataType == typeof (ushort))
            {
                // Unsigned types share the signed name of the same width, so a ushort column
                // becomes "short", a uint column "int" and a ulong column "long".
                return GetEdmPrimitiveType("short");
            }
            else if (dataType == typeof (int) || dataType == typeof (uint))
            {
                return GetEdmPrimitiveType("int");
            }
            else if (dataType == typeof (long) || dataType == typeof (ulong))
            {
                return GetEdmPrimitiveType("long");
            }
            else if (dataType == typeof (float))
            {
                return GetEdmPrimitiveType("single");
            }
            else if (dataType == typeof (double))
            {
                return GetEdmPrimitiveType("double");
            }
            else if (dataType == typeof (decimal))
            {
                return GetEdmPrimitiveType("decimal");
            }
            else if (dataType == typeof (byte[]) || dataType == typeof (sbyte[]) || dataType == typeof (short[]) ||
                     dataType == typeof (int[]) || dataType == typeof (long[]))
            {
                // Any of these numeric arrays, not only byte[], is stored as "binary".
                return GetEdmPrimitiveType("binary");
            }
            else if (dataType == typeof (char))
            {
                // A single char maps to "string", the same as a full string column.
                return GetEdmPrimitiveType("string");
            }
            else if (dataType == typeof (DateTime))
            {
                // Matching ignores case: "DATE" gives date, "Time" gives time, and anything else,
                // such as "timestamp", gives datetime.
                switch (serverDataType.ToLowerInvariant())
                {
                    case "date":
                        return GetEdmPrimitiveType("date");
                    case "time":
                        return GetEdmPrimitiveType("time");
                    default:
                        return GetEdmPrimitiveType("datetime");
                }
            }
            else if (dataType == typeof (DateTimeOffset))
            {
                return GetEdmPrimitiveType("datetimeoffset");
            }
            else if (dataType == typeof (TimeSpan))
            {
                // TimeSpan also yields "time", the same storage type a DateTime column with server
                // type time gets.
                return GetEdmPrimitiveType("time");
            }
            else if (dataType == typeof (Guid))
            {
                return GetEdmPrimitiveType("guid");
            }
            else if (dataType == typeof (string))
            {
                return GetEdmPrimitiveType("string");
            }
            else
            {
                // Any other CLR type has no storage type here and returns null. That includes
                // nullable types, because typeof compares exactly.
                return null;
            }
        }

        /// <summary>
        /// Maps an entity type kind to a storage type name and edits the caller's facets through
        /// the ref parameter. A facet set to -1 is reset, and one left alone keeps the caller's
        /// value. For example, Decimal keeps Precision and Scale and resets only MaxLength, while
        /// String keeps MaxLength.
        /// </summary>
        public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
        {
            switch (typeName)
            {
                case EntityDataType.Binary:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    return "binary";
                case EntityDataType.Boolean:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "boolean";
                case EntityDataType.SByte:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "sbyte";
                case EntityDataType.Byte:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "byte";
                case EntityDataType.DateTime:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "datetime";
                case EntityDataType.DateTimeOffset:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    return "datetimeoffset";
                case EntityDataType.Decimal:
                    typeInfo.MaxLength = -1;
                    return "decimal";
                case EntityDataType.Double:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "double";
                case EntityDataType.Single:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "single";
                case EntityDataType.Guid:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "guid";
                case EntityDataType.Int16:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "short";
                case EntityDataType.Int32:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "int";
                case EntityDataType.Int64:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "long";
                case EntityDataType.String:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    return "string";
                case EntityDataType.Time:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    return "time";
                default:
                    // Any entity type kind not listed above throws ArgumentException, whose
                    // message is the text "typeName".
                    throw new ArgumentException("typeName");
            }
        }
    }
}
