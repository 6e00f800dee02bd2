/*
 * Translates between CLR column types, entity type kinds and the server's storage type names for
 * dcDB2ManifestProvider. ManifestizeDataType reads a database column by its CLR type and, within a
 * type family, by its server type name. GetSSDLTypeName goes the other way and picks a name from
 * facets such as length, fixed length and Unicode. Boolean, byte, sbyte and guid act as pseudo
 * types (ManifestizeColumn sets "guid" on Guid columns). DemanifestizeStorageItem rewrites them
 * into smallint or a 16-byte char for bit data. The primitive type list is converted once and
 * cached in a static field.
 */
using System;
using System.Collections.Generic;

using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
    public sealed class dcDB2ManifestProvider : EfManifestProvider
    {
        /// <summary>
        /// Static and private to this sealed class, so the converted list is built on the first
        /// EdmPrimitiveTypes read and shared by every instance.
        /// </summary>
        private static List<StoragePrimitiveType> _edmPrimitiveTypes;

        public override string InvariantProviderName
        {
            get { return "Devart.Data.DB2"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "DB2 for LUW"; }
        }

        public override string GetProviderManifestTokenByVersion(string version)
        {
            // A null or empty version gives the bare default token. Otherwise the token is the
            // default followed by ", " and whatever DB2ServerInfo.Instance.GetVersion returns for
            // that string.
            if (string.IsNullOrEmpty(version))
                return DefaultProviderManifestToken;

            return DefaultProviderManifestToken + string.Format(", {0}", DB2ServerInfo.Instance.GetVersion(version));
        }

        public override List<StoragePrimitiveType> EdmPrimitiveTypes
        {
            get
            {
                if (_edmPrimitiveTypes == null)
                {
                    _edmPrimitiveTypes = ConvertProviderManifest();
                }

                return _edmPrimitiveTypes;
            }
        }

        public override EntityDeveloper.EntityFramework.StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
        {
            // Sets default storage names for the common entity kinds: Int32 becomes "integer",
            // DateTime "timestamp", Binary "blob" and String "varchar". The rest go to the base
            // class.
            switch (primitiveTypeKind)
            {
                case EntityDataType.Int32:
                    return GetEdmPrimitiveType("integer");
                case EntityDataType.Double:
                    return GetEdmPrimitiveType("double");
                case EntityDataType.Decimal:
                    return GetEdmPrimitiveType("decimal");
                case EntityDataType.DateTime:
                    return GetEdmPrimitiveType("timestamp");
                case EntityDataType.Binary:
                    return GetEdmPrimitiveType("blob");
                case EntityDataType.String:
                    return GetEdmPrimitiveType("varchar");
                default:
                    return base.GetEdmPrimitiveType(primitiveTypeKind);
            }
        }

        /// <summary>
        /// Only serverDataType and, for guid, maxLength are changed; the other ref values pass
        /// through. Matching ignores case, so "Boolean", "BYTE" and "sbyte" all become "smallint".
        /// "guid" becomes "char for bit data" with maxLength 16, the byte size of a Guid. A null or
        /// empty name, or any other name, is left as it is.
        /// </summary>
        public override void DemanifestizeStorageItem(ref string serverDataType, ref int precision, ref int scale, ref int maxLength, ref bool isUnsigned, ref string defaultValue)
        {
            if (!string.IsNullOrEmpty(serverDataType))
            {
                string serverDataTypeLower = serverDataType.ToLowerInvariant();
                if (serverDataTypeLower == "byte" || serverDataTypeLower == "sbyte" || serverDataTypeLower == "boolean")
                    serverDataType = "smallint";
                else if (serverDataTypeLower == "guid")
                {
                    serverDataType = "char for bit data";
                    maxLength = 16;
                }
            }
        }

        public override void ManifestizeColumn(Storage.EntityStorageColumnBase storageColumn, DbColumn dbColumn)
        {
            // The cast requires storageColumn to be a StorageColumn, or an InvalidCastException is
            // thrown. Guid columns bypass the base mapping and get the "guid" pseudo type with all
            // three facets reset to -1.
            if (((Storage.StorageColumn)storageColumn).EntityDataType == EntityDataType.Guid)
            {
                storageColumn.DataType = "guid";
                storageColumn.MaxLength = -1;
                storageColumn.Precision = -1;
                storageColumn.Scale = -1;
            }
            else
                base.ManifestizeColumn(storageColumn, dbColumn);
        }

        public override EntityDeveloper.EntityFramework.StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
        {
            // The CLR type chooses the family, and the server type name, compared in lowercase,
            // only picks within it. That name must be non-null for the binary-array, double,
            // decimal, DateTime and string branches that switch on it.
            string serverDataType = dbColumn.ServerDataType;
            Type dataType = dbColumn.DataType;

            if (dataType == typeof(bool))
            {
                return GetEdmPrimitiveType("boolean");
            }
            else if (dataType == typeof(byte))
            {
                return GetEdmPrimitiveType("byte");
            }
            else if (dataType == typeof(sbyte))
            {
                return GetEdmPrimitiveType("sbyte");
            }
            else if (dataType == typeof(byte[]) || dataType == typeof(sbyte[]) || dataType == typeof(short[]) || dataType == typeof(int[]) || dataType == typeof(long[]))
            {
                // For example, "CHAR VARYING FOR BIT DATA" gives varchar for bit data and
                // "character for bit data" gives char for bit data. "blob" or any unknown name
                // gives blob.
                switch (serverDataType.ToLowerInvariant())
                {
                    case "character for bit data":
                    case "char for bit data":
                        return GetEdmPrimitiveType("char for bit data");
                    case "varchar for bit data":
                    case "char varying for bit data":
                    case "character varying for bit data":
                        return GetEdmPrimitiveType("varchar for bit data");
                    default:
                        return GetEdmPrimitiveType("blob");
                }
            }
            else if (dataType == typeof(char))
            {
                return GetEdmPrimitiveType("char");
            }
            else if (dataType == typeof(double))
            {
                // Only a server type named float keeps "float"; every other double column, e.g.
                // "double", maps to double.
                switch (serverDataType.ToLowerInvariant())
                {
                    case "float":
                        return GetEdmPrimitiveType("float");
                    default:
                        return GetEdmPrimitiveType("double");
                }
            }
            else if (dataType == typeof(float))
            {
                // System.Single maps to "real", not to "float", which is kept for double columns
                // whose server type is float.
                return GetEdmPrimitiveType("real");
            }
            else if (dataType == typeof(decimal))
            {
                // "numeric" and "decfloat" keep their names; everything else with a decimal CLR
                // type, e.g. "DECIMAL", becomes decimal.
                switch (serverDataType.ToLowerInvariant())
                {
                    case "numeric":
                        return GetEdmPrimitiveType("numeric");
                    case "decfloat":
                        return GetEdmPrimitiveType("decfloat");
                    default:
                        return GetEdmPrimitiveType("decimal");
                }
            }
            else if (dataType == typeof(short) || dataType == typeof(ushort))
            {
                // Unsigned integers share the signed name of the same width: ushort gives
                // smallint, uint gives integer, and ulong gives bigint.
                return GetEdmPrimitiveType("smallint");
            }
            else if (dataType == typeof(int) || dataType == typeof(uint))
            {
                return GetEdmPrimitiveType("integer");
            }
            else if (dataType == typeof(long) || dataType == typeof(ulong))
            {
                return GetEdmPrimitiveType("bigint");
            }
            else if (dataType == typeof(DateTime))
            {
                // Only "date" is singled out; any other server name on a DateTime column becomes
                // timestamp.
                switch (serverDataType.ToLowerInvariant())
                {
                    case "date":
                        return GetEdmPrimitiveType("date");
                    default:
                        return GetEdmPrimitiveType("timestamp");
                }
            }
            else if (dataType == typeof(DateTimeOffset))
            {
                return GetEdmPrimitiveType("timestamp with time zone");
            }
            else if (dataType == typeof(TimeSpan))
            {
                return GetEdmPrimitiveType("time");
            }
            else if (dataType == typeof(Guid))
            {
                return GetEdmPrimitiveType("guid");
            }
            else if (dataType == typeof(string))
            {
                // Server names are folded into storage names, e.g. "CHARACTER" to char and "long
                // vargraphic" to vargraphic. "long varchar" and any unlisted name both become
                // varchar.
                switch (serverDataType.ToLowerInvariant())
                {
                    case "character":
                    case "char":
                        return GetEdmPrimitiveType("char");
                    case "clob":
                        return GetEdmPrimitiveType("clob");
                    case "dbclob":
                        return GetEdmPrimitiveType("dbclob");
                    case "graphic":
                        return GetEdmPrimitiveType("graphic");
                    case "vargraphic":
                    case "long vargraphic":
                        return GetEdmPrimitiveType("vargraphic");
                    case "xml":
                        return GetEdmPrimitiveType("xml");
                    case "rowid":
                        return GetEdmPrimitiveType("rowid");
                    case "long varchar":
                        return GetEdmPrimitiveType("varchar");
                    default:
                        return GetEdmPrimitiveType("varchar");
                }
            }
            else
            {
                // Other CLR types, including nullable ones since typeof compares exactly, return
                // null.
                return null;
            }
        }

        /// <summary>
        /// Picks a storage type name for an entity type kind and rewrites the caller's facets
        /// through the ref parameter. A value of -1 resets a facet, and an untouched facet keeps
        /// the caller's value, which is how DateTime keeps Precision and MaxLength.
        /// </summary>
        public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
        {
            switch (typeName)
            {
                case EntityDataType.Boolean:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "boolean";
                case EntityDataType.Byte:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    return "byte";
                case EntityDataType.SByte:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    return "sbyte";
                case EntityDataType.DateTime:
                    typeInfo.Scale = -1;
                    return "timestamp";
                case EntityDataType.DateTimeOffset:
                    typeInfo.Scale = -1;
                    return "timestamp";
                case EntityDataType.Time:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "time";
                case EntityDataType.Decimal:
                    typeInfo.MaxLength = -1;
                    // Precision above 31 selects decfloat: 31 gives decimal and 32 gives decfloat.
                    // Scale is kept in both cases.
                    if (typeInfo.Precision > 31)
                        return "decfloat";
                    else
                        return "decimal";
                case EntityDataType.Double:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "double";
                case EntityDataType.Guid:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "guid";
                case EntityDataType.Int16:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "smallint";
                case EntityDataType.Int32:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "integer";
                case EntityDataType.Int64:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "bigint";
                case EntityDataType.Single:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    typeInfo.MaxLength = -1;
                    return "real";
                case EntityDataType.Binary:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    // Fixed length is checked first, and a non-positive MaxLength defaults to 254,
                    // so 0 gives char for bit data of 254. A variable length from 1 through 32672
                    // gives varchar for bit data. A length of 0, -1 or 40000 gives blob, with
                    // MaxLength left as passed.
                    if (typeInfo.IsFixedLength)
                    {
                        typeInfo.MaxLength = typeInfo.MaxLength > 0 ? typeInfo.MaxLength : 254;
                        return "char for bit data";
                    }
                    else if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 32672)
                        return "varchar for bit data";
                    else
                        return "blob";
                case EntityDataType.String:
                    typeInfo.Precision = -1;
                    typeInfo.Scale = -1;
                    // Fixed-length strings default a non-positive MaxLength to 254 and choose
                    // graphic when Unicode, char otherwise.
                    if (typeInfo.IsFixedLength)
                    {
                        typeInfo.MaxLength = typeInfo.MaxLength > 0 ? typeInfo.MaxLength : 254;
                        if (typeInfo.IsUnicode)
                            return "graphic";
                        else
                            return "char";
                    }
                    else
                    {
                        if (typeInfo.IsUnicode)
                        {
                            // For Unicode variable strings, MaxLength 1 through 16370 gives
                            // vargraphic and 20000 gives dbclob. A non-positive length is set to
                            // 255 with vargraphic.
                            if (typeInfo.MaxLength > 0)
                            {
                                if (typeInfo.MaxLength <= 16370)
                                    return "vargraphic";
                                else
                                    return "dbclob";
                            }
                            else
                            {
                                typeInfo.MaxLength = 255;
                                return "vargraphic";
                            }
                        }
                        else
                        {
                            // For non-Unicode strings, 1 through 32672 gives varchar and 40000
                            // gives clob. A non-positive length becomes 255 with varchar.
                            if (typeInfo.MaxLength > 0)
                            {
                                if (typeInfo.MaxLength <= 32672)
                                    return "varchar";
                                else
                                    return "clob";
                            }
                            else
                            {
                                typeInfo.MaxLength = 255;
                                return "varchar";
                            }
                        }
                    }
                default:
                    // Entity kinds without a case here throw ArgumentException with the message
                    // "typeName".
                    throw new ArgumentException("typeName");
            }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            // Same type name for every EntityFrameworkVersion.
            return "Devart.Data.DB2.Entity.DB2EntityProviderServices";
        }
    }
}
