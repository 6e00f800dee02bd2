using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper
{
    public abstract class EfManifestProvider
    {
        private Dictionary<EntityFrameworkVersion, object> dbProviderServices
            = new Dictionary<EntityFrameworkVersion, object>();

        private string providerManifestToken;
        public virtual string ProviderManifestToken
        {
            get
            {
                if (string.IsNullOrEmpty(this.providerManifestToken))
                    return DefaultProviderManifestToken;
                return this.providerManifestToken;
            }
            set { this.providerManifestToken = value; }
        }

        private EntityFrameworkVersion entityFrameworkVersion;
        public EntityFrameworkVersion EntityFrameworkVersion
        {
            get { return this.entityFrameworkVersion; }
            set { this.entityFrameworkVersion = value; }
        }

        public abstract string InvariantProviderName { get; }

        public abstract string DefaultProviderManifestToken
        {
            get;
        }

        public virtual string GetProviderManifestTokenByVersion(string version)
        {
            return "";
        }

        protected virtual string ProviderManifestText
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Parses the embedded catalogue XML into store types with their facets. It throws when the
        /// text is empty, a required attribute is missing or empty, a facet appears outside
        /// FacetDescriptions, or the closing Types tag is never reached.
        /// </summary>
        protected List<StoragePrimitiveType> ParseProviderManifest()
        {
            string xml = this.ProviderManifestText;
            if (string.IsNullOrEmpty(xml))
                throw new InvalidOperationException("ProviderManifest is empty");

            // True only between the opening and closing FacetDescriptions tags; a Precision,
            // Scale, MaxLength, FixedLength or Unicode tag outside that span is rejected as
            // malformed.
            bool equalsFacet = false;
            // Keyed by type name, so the returned list comes back in name order, and a second type
            // with the same name makes Add throw ArgumentException.
            SortedList<string, StoragePrimitiveType> types = new SortedList<string, StoragePrimitiveType>();
            StoragePrimitiveType type = null;

            using (var reader = new XmlTextReader(new StringReader(xml)))
            {
                while (reader.Read())
                {
                    var tag = reader.Name;
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (tag == ProviderManifestTag.Type)
                            {
                                // A new Type element while one is still open means the previous
                                // one was self-closing and produced no EndElement, so it is stored
                                // here before the next begins.
                                if (type != null)
                                {
                                    // Add prev type
                                    types.Add(type.Name, type);
                                    type = null;
                                }

                                // Begin new type
                                string typeName = reader.GetAttribute(ProviderManifestAttribute.Name);
                                if (string.IsNullOrEmpty(typeName))
                                    throw new InvalidOperationException(String.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.",
                                        ProviderManifestAttribute.Name,
                                        ProviderManifestTag.Type,
                                        reader.LineNumber));
                                string typeKind = reader.GetAttribute(ProviderManifestAttribute.PrimitiveTypeKind);
                                if (string.IsNullOrEmpty(typeKind))
                                    throw new InvalidOperationException(String.Format("The attribute '{0}' is absent or empty in the tag '{1}' at line #{2}.",
                                        ProviderManifestAttribute.PrimitiveTypeKind,
                                        ProviderManifestTag.Type,
                                        reader.LineNumber));
                                // Enum.Parse is case-sensitive and throws ArgumentException when
                                // the kind is not an EntityDataType member name.
                                EntityDataType entityDataType = (EntityDataType)Enum.Parse(typeof(EntityDataType), typeKind);
                                type = new StoragePrimitiveType(typeName, entityDataType);
                            }
                            else if (tag == ProviderManifestTag.FacetDescriptions)
                            {
                                equalsFacet = true;
                            }
                            else if (tag == ProviderManifestTag.Precision)
                            {
                                if (!equalsFacet)
                                    throw new InvalidOperationException(String.Format("The tag '{0}' waiting, but tag '{1}' found at line #{2}.",
                                        ProviderManifestTag.FacetDescriptions,
                                        ProviderManifestTag.Precision,
                                        reader.LineNumber));
                                // Assumes an enclosing Type element is open; a facet before any
                                // Type element leaves type null and throws NullReferenceException.
                                type.Precision = PrecisionFacet.Read(reader);
                            }
                            else if (tag == ProviderManifestTag.Scale)
                            {
                                if (!equalsFacet)
                                    throw new InvalidOperationException(String.Format("The tag '{0}' waiting, but tag '{1}' found at line #{2}.",
                                        ProviderManifestTag.FacetDescriptions,
                                        ProviderManifestTag.Scale,
                                        reader.LineNumber));
                                type.Scale = ScaleFacet.Read(reader);
                            }
                            else if (tag == ProviderManifestTag.MaxLength)
                            {
                                if (!equalsFacet)
                                    throw new InvalidOperationException(String.Format("The tag '{0}' waiting, but tag '{1}' found at line #{2}.",
                                        ProviderManifestTag.FacetDescriptions,
                                        ProviderManifestTag.MaxLength,
                                        reader.LineNumber));
                                type.MaxLength = MaxLengthFacet.Read(reader);
                            }
                            else if (tag == ProviderManifestTag.FixedLength)
                            {
                                if (!equalsFacet)
                                    throw new InvalidOperationException(String.Format("The tag '{0}' waiting, but tag '{1}' found at line #{2}.",
                                        ProviderManifestTag.FacetDescriptions,
                                        ProviderManifestTag.FixedLength,
                                        reader.LineNumber));
                                type.FixedLength = FixedLengthFacet.Read(reader);
                            }
                            else if (tag == ProviderManifestTag.Unicode)
                            {
                                if (!equalsFacet)
                                    throw new InvalidOperationException(String.Format("The tag '{0}' waiting, but tag '{1}' found at line #{2}.",
                                        ProviderManifestTag.FacetDescriptions,
                                        ProviderManifestTag.Unicode,
                                        reader.LineNumber));
                                type.Unicode = UnicodeFacet.Read(reader);
                            }
                            break;

                        case XmlNodeType.EndElement:
                            if (tag == ProviderManifestTag.Type)
                            {
                                // End new type
                                types.Add(type.Name, type);
                                type = null;
                            }
                            else if (tag == ProviderManifestTag.FacetDescriptions)
                            {
                                equalsFacet = false;
                            }
                            else if (tag == ProviderManifestTag.Types)
                            {
                                // A self-closing last Type produced no EndElement, so it is stored here.
                                if (type != null)
                                    types.Add(type.Name, type);
                                // Copies the sorted values so callers get a list they can change
                                // without touching the dictionary.
                                List<StoragePrimitiveType> manifestTypes = new List<StoragePrimitiveType>();
                                manifestTypes.AddRange(types.Values);
                                return manifestTypes;
                            }
                            break;
                    }
                }
            }
            // Reached only when the text ends before the closing Types element, so a truncated
            // catalogue fails here instead of returning a partial list.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// For version 6 the catalogue comes from the provider assembly through reflection. An
        /// empty result falls back to the System.Data path, so an assembly without a usable
        /// services type still yields types.
        /// </summary>
        protected List<StoragePrimitiveType> ConvertProviderManifest()
        {
            if (this.EntityFrameworkVersion == EntityFrameworkVersion.Version6)
            {
                var types = this.ConvertProviderManifestEf6();
                if (types.Count == 0)
                    types = this.ConvertProviderManifestEf5();
                return types;
            }
            else
                return this.ConvertProviderManifestEf5();
        }

        /// <summary>
        /// Reads store types from the DbProviderServices that the vendor factory exposes through
        /// IServiceProvider. Returns an empty list when the factory is not a service provider or
        /// has no such service.
        /// </summary>
        private List<StoragePrimitiveType> ConvertProviderManifestEf5()
        {
            List<StoragePrimitiveType> list = new List<StoragePrimitiveType>();

            DbProviderManifest dbProviderManifest = null;
            var vendor = ProvidersManager.GetVendor(this.InvariantProviderName, "");
            var servieProvider = vendor.ProviderFactory as IServiceProvider;
            if (servieProvider != null)
            {
                var dbProviderServices = servieProvider.GetService(typeof(DbProviderServices)) as DbProviderServices;
                if (dbProviderServices != null)
                {
                    dbProviderManifest = dbProviderServices.GetProviderManifest(this.ProviderManifestToken);
                }
            }
            if (dbProviderManifest != null)
            {
                foreach (System.Data.Metadata.Edm.PrimitiveType primitiveType in dbProviderManifest.GetStoreTypes())
                {
                    StoragePrimitiveType sType = new StoragePrimitiveType(primitiveType.Name,
                        (EntityDataType)Enum.Parse(typeof(EntityDataType), primitiveType.PrimitiveTypeKind.ToString()));
                    list.Add(sType);
                    foreach (var desc in primitiveType.FacetDescriptions)
                    {
                        var facetDescription = new FacetDescription(desc.FacetName,
                                                                    desc.IsConstant,
                                                                    desc.IsRequired,
                                                                    desc.MaxValue,
                                                                    desc.MinValue,
                                                                    desc.DefaultValue);
                        switch (facetDescription.FacetName)
                        {
                            case "Precision":
                                sType.Precision = PrecisionFacet.Convert(facetDescription);
                                break;
                            case "Scale":
                                sType.Scale = ScaleFacet.Convert(facetDescription);
                                break;
                            case "MaxLength":
                                sType.MaxLength = MaxLengthFacet.Convert(facetDescription);
                                break;
                            case "FixedLength":
                                sType.FixedLength = FixedLengthFacet.Convert(facetDescription);
                                break;
                            case "Unicode":
                                sType.Unicode = UnicodeFacet.Convert(facetDescription);
                                break;
                        }
                    }
                }
            }
            return list;
        }

        private List<StoragePrimitiveType> ConvertProviderManifestEf6()
        {
            var list = new List<StoragePrimitiveType>();

            // The last argument is false here, while GetDbProviderServices passes true for the
            // same locator.
            var dbProviderAssembly = ProviderAssemblyLocator.GetProviderAssembly(this.InvariantProviderName, EntityFrameworkVersion, false);
            if (dbProviderAssembly != null)
            {
                // The services type is matched by base type name up to two levels deep, because
                // the version 6 DbProviderServices type is not referenced at compile time. The
                // first non-abstract match wins.
                var servicesType = dbProviderAssembly.GetTypes()
                    .FirstOrDefault(p => p.BaseType != null && !p.IsAbstract &&
                        (p.BaseType.Name == "DbProviderServices" ||
                        (p.BaseType.BaseType != null && p.BaseType.BaseType.Name == "DbProviderServices")));

                if (servicesType != null)
                {
                    // Create instance of DbProviderServices (the SQL Server one's constructor is private)
                    object dbProviderServices = Activator.CreateInstance(servicesType, true);
                    // GetDbProviderManifest is protected on the services class, so it is called
                    // with NonPublic binding; GetMethod returns null if the name or signature
                    // differs, and Invoke then throws.
                    object dbProviderManifest = servicesType.GetMethod("GetDbProviderManifest", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(string) }, null)
                        .Invoke(dbProviderServices, new object[] { this.ProviderManifestToken });

                    // Generic loading of manifest
                    ICollection types = dbProviderManifest.GetType().GetMethod("GetStoreTypes").Invoke(dbProviderManifest, null) as ICollection;
                    if (types != null)
                    {
                        foreach (object type in types)
                        {
                            var primitiveTypeName = (string)type.GetType().GetProperty("Name").GetValue(type, null);
                            var primitiveTypeKind = type.GetType().GetProperty("PrimitiveTypeKind").GetValue(type, null).ToString();

                            // A kind with no model data type (SQL Server's HierarchyId) is left out.
                            EntityDataType entityDataType;
                            if (!Enum.TryParse(primitiveTypeKind, out entityDataType))
                                continue;
                            var sType = new StoragePrimitiveType(primitiveTypeName, entityDataType);
                            list.Add(sType);

                            var facetDescriptions = ((ICollection)type.GetType().GetProperty("FacetDescriptions").GetValue(type, null));
                            foreach (object facetDescription in facetDescriptions)
                            {
                                string facetName = (string)facetDescription.GetType().GetProperty("FacetName").GetValue(facetDescription, null);
                                bool isConstant = (bool)facetDescription.GetType().GetProperty("IsConstant").GetValue(facetDescription, null);
                                bool isRequired = (bool)facetDescription.GetType().GetProperty("IsRequired").GetValue(facetDescription, null);
                                // The nullable cast holds only when the property returns a boxed
                                // int or null; any other boxed type throws InvalidCastException.
                                int? maxValue = (int?)facetDescription.GetType().GetProperty("MaxValue").GetValue(facetDescription, null);
                                int? minValue = (int?)facetDescription.GetType().GetProperty("MinValue").GetValue(facetDescription, null);
                                object defaultValue = facetDescription.GetType().GetProperty("DefaultValue").GetValue(facetDescription, null);
                                var facet = new FacetDescription(facetName, isConstant, isRequired, maxValue, minValue, defaultValue);
                                switch (facet.FacetName)
                                {
                                    case "Precision":
                                        sType.Precision = PrecisionFacet.Convert(facet);
                                        break;
                                    case "Scale":
                                        sType.Scale = ScaleFacet.Convert(facet);
                                        break;
                                    case "MaxLength":
                                        sType.MaxLength = MaxLengthFacet.Convert(facet);
                                        break;
                                    case "FixedLength":
                                        sType.FixedLength = FixedLengthFacet.Convert(facet);
                                        break;
                                    case "Unicode":
                                        sType.Unicode = UnicodeFacet.Convert(facet);
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        public virtual List<StoragePrimitiveType> EdmPrimitiveTypes
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The -1 values stand for an unknown precision and scale; the base overload ignores both
        /// and matches on name alone.
        /// </summary>
        protected StoragePrimitiveType GetEdmPrimitiveType(string typeName)
        {
            return this.GetEdmPrimitiveType(typeName, -1, -1);
        }

        /// <summary>
        /// Name match ignores case under the invariant culture and returns null when nothing
        /// matches. Overrides may use precision and scale to choose among types that share a name.
        /// </summary>
        public virtual StoragePrimitiveType GetEdmPrimitiveType(string typeName, int precision, int scale)
        {
            return this.EdmPrimitiveTypes.FirstOrDefault(p => string.Equals(p.Name, typeName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns the first type of that kind in list order; throws instead of returning null when
        /// the kind has none.
        /// </summary>
        public virtual StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
        {
            var type = this.EdmPrimitiveTypes.FirstOrDefault(p => p.EntityDataType == primitiveTypeKind);
            if (type != null)
                return type;

            throw new EDApplicationException(string.Format(
                "Can't found StoragePrimitiveType for EntityDataType '{0}'.", primitiveTypeKind.ToString()));
        }

        /// <summary>
        /// Lets overrides normalise a column's raw server type. The column's own precision, scale
        /// and length are replaced only where they were -1, so values the database reported survive
        /// whatever the hook returns.
        /// </summary>
        public virtual void DemanifestizeColumn(DbColumn dbColumn, EntityStorageColumnBase storageColumn)
        {
            string serverDataType = dbColumn.ServerDataType;
            int precision = dbColumn.Precision;
            int scale = dbColumn.Scale;
            int maxLength = dbColumn.MaxLength;
            bool isUnsigned = dbColumn.IsUnsigned;
            string defaultValue = dbColumn.DefaultValue;
            this.DemanifestizeStorageItem(ref serverDataType, ref precision, ref scale, ref maxLength, ref isUnsigned, ref defaultValue);
            dbColumn.ServerDataType = serverDataType;
            // For example, a reported precision of 10 stays 10 even if the hook returns 18; a
            // reported -1 takes the hook's value.
            dbColumn.Precision = dbColumn.Precision == -1 ? precision : dbColumn.Precision;
            dbColumn.Scale = dbColumn.Scale == -1 ? scale : dbColumn.Scale;
            dbColumn.MaxLength = dbColumn.MaxLength == -1 ? maxLength : dbColumn.MaxLength;
            dbColumn.IsUnsigned = isUnsigned;
            dbColumn.DefaultValue = defaultValue;
        }

        /// <summary>
        /// Unlike columns, parameters take the hook's precision, scale and length outright. The
        /// unsigned flag and default value go in as false and null, and what the hook returns for
        /// them is discarded.
        /// </summary>
        public virtual void DemanifestizeParameter(DbProcedureParameter dbParam, StorageParameter storageParam)
        {
            string serverDataType = dbParam.ServerDataType;
            int precision = dbParam.Precision;
            int scale = dbParam.Scale;
            int length = dbParam.Length;
            bool isUnsigned = false;
            string defaultValue = null;
            this.DemanifestizeStorageItem(ref serverDataType, ref precision, ref scale, ref length, ref isUnsigned, ref defaultValue);
            dbParam.ServerDataType = serverDataType;
            dbParam.Precision = precision;
            dbParam.Scale = scale;
            dbParam.Length = length;
        }

        /// <summary>
        /// Base hook leaves every value unchanged; providers override it to map server types to
        /// catalogue names.
        /// </summary>
        public virtual void DemanifestizeStorageItem(ref string serverDataType, ref int precision, ref int scale, ref int maxLength, ref bool isUnsigned, ref string defaultValue)
        {
        }

        public virtual void DemanifestizeProcedure(DbProcedureBase dbProcedure, StorageFunction storageFunction)
        {
        }

        /// <summary>
        /// Chooses the store type for a column and fits its facets to that type. If no provider
        /// mapping exists, the column's current type name is looked up instead; when both fail, the
        /// column is left untouched.
        /// </summary>
        public virtual void ManifestizeColumn(EntityStorageColumnBase storageColumn, DbColumn dbColumn)
        {
            var type = this.ManifestizeDataType(dbColumn);
            if (type != null)
                storageColumn.DataType = type.Name;
            else
                type = this.GetEdmPrimitiveType(storageColumn.DataType, dbColumn.Precision, dbColumn.Scale);

            if (type != null)
            {
                // A type without a length facet, or with a fixed one, takes no explicit length, so
                // -1 is stored and FixedLength is cleared.
                if (type.MaxLength == null || type.MaxLength.IsConstant)
                {
                    storageColumn.MaxLength = -1;
                    storageColumn.FixedLength = false;
                }
                else
                {
                    storageColumn.MaxLength = this.ManifestizeMaxLength(type, storageColumn.MaxLength);
                    if (storageColumn.MaxLength > type.MaxLength.MaxValue)
                        storageColumn.MaxLength = type.MaxLength.MaxValue;
                }
                // Runs after the length step so a constant FixedLength facet overrides the false
                // set above.
                if (type.FixedLength != null && type.FixedLength.IsConstant)
                {
                    storageColumn.FixedLength = type.FixedLength.DefaultValue;
                }

                if (type.Scale == null || type.Scale.IsConstant)
                {
                    storageColumn.Scale = -1;
                }
                else
                {
                    storageColumn.Scale = this.ManifestizeScale(type, storageColumn.Scale);
                    if (storageColumn.Scale > type.Scale.MaxValue)
                        storageColumn.Scale = type.Scale.MaxValue;
                }

                if (type.Precision == null || type.Precision.IsConstant)
                {
                    storageColumn.Precision = -1;
                }
                else
                {
                    storageColumn.Precision = this.ManifestizePrecision(type, storageColumn.Precision);
                    if (storageColumn.Precision > type.Precision.MaxValue)
                        storageColumn.Precision = type.Precision.MaxValue;
                }

                // Runs last, once the final type is known, because date formatting depends on the
                // type's kind.
                this.ManifestizeDefaultValue(type, storageColumn);
            }
        }

        public virtual string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unlisted kinds, spatial ones included, map to string; default-value validation then
        /// expects them to be quoted.
        /// </summary>
        protected Type GetTypeFromEntityDataType(EntityDataType entityDataType)
        {
            switch (entityDataType)
            {
                case EntityDataType.Binary:
                    return typeof(byte[]);
                case EntityDataType.Boolean:
                    return typeof(bool);
                case EntityDataType.Byte:
                    return typeof(byte);
                case EntityDataType.DateTime:
                    return typeof(DateTime);
                case EntityDataType.DateTimeOffset:
                    return typeof(DateTimeOffset);
                case EntityDataType.Decimal:
                    return typeof(decimal);
                case EntityDataType.Double:
                    return typeof(double);
                case EntityDataType.Guid:
                    return typeof(Guid);
                case EntityDataType.Int16:
                    return typeof(Int16);
                case EntityDataType.Int32:
                    return typeof(Int32);
                case EntityDataType.Int64:
                    return typeof(Int64);
                case EntityDataType.SByte:
                    return typeof(SByte);
                case EntityDataType.Single:
                    return typeof(Single);
                case EntityDataType.String:
                    return typeof(System.String);
                case EntityDataType.Time:
                    return typeof(TimeSpan);
                default:
                    return typeof(String);
            }
        }

        protected void ManifestizeDefaultValue(StoragePrimitiveType primitiveType, EntityStorageColumnBase column)
        {
            column.DefaultValue = this.ManifestizeDefaultValue(primitiveType, column.DefaultValue);
        }

        /// <summary>
        /// Null, the literal NULL in any case, and spatial types all give no default. Date and time
        /// defaults are rewritten in a fixed sortable form, for example "1/2/2020 3:04 PM" parsed
        /// under an en-US current culture becomes "2020-01-02 15:04:05.000Z". Text that does not
        /// parse is kept as given, and other kinds are returned unchanged.
        /// </summary>
        public virtual string ManifestizeDefaultValue(StoragePrimitiveType primitiveType, string defaultValue)
        {
            if (defaultValue == null || defaultValue.ToUpper() == "NULL" || primitiveType.EntityDataType.IsSpatial())
                return null;

            string formattedDefaultValue;
            if (this.GetTypeFromEntityDataType(primitiveType.EntityDataType) == typeof(DateTime))
            {
                try
                {
                    // Parsing uses the current culture, so the same text can read as a different
                    // date on another machine.
                    var d = DateTime.Parse(defaultValue);
                    formattedDefaultValue = d.ToString("yyyy-MM-dd HH:mm:ss.fffZ");
                }
                catch
                {
                    formattedDefaultValue = defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }

            return formattedDefaultValue;
        }

        /// <summary>
        /// A column whose type name has no catalogue entry is reported invalid rather than
        /// throwing.
        /// </summary>
        public bool IsValidDefaultValue(EntityStorageColumnBase storageColumn)
        {
            var primitiveType = this.GetEdmPrimitiveType(storageColumn.DataType, storageColumn.Precision, storageColumn.Scale);
            if (primitiveType == null)
                return false;
            return this.IsValidDefaultValue(storageColumn, primitiveType);
        }

        /// <summary>
        /// A null default is always valid. Dates must parse under the current culture, strings must
        /// be wrapped in single quotes, binary values must be hexadecimal, times must take the
        /// storage schema's form, and other kinds must convert under the invariant culture.
        /// </summary>
        public bool IsValidDefaultValue(EntityStorageColumnBase storageColumn, StoragePrimitiveType primitiveType)
        {
            var defaultValue = storageColumn.DefaultValue;
            if (defaultValue == null)
                return true;

            try
            {
                var type = this.GetTypeFromEntityDataType(primitiveType.EntityDataType);
                if (type == typeof(DateTime))
                {
                    DateTime date;
                    return DateTime.TryParse(defaultValue, out date);
                }
                else if (type == typeof(string))
                {
                    // The length check rules out a lone quote, which both starts and ends with a
                    // quote.
                    if (defaultValue.Length >= 2 && defaultValue.StartsWith("'") && defaultValue.EndsWith("'"))
                        return true;
                    else
                        return false;
                }
                else if (type == typeof(byte[]))
                {
                    // Binary defaults are written as hexadecimal, for example 0x0A1B.
                    return System.Text.RegularExpressions.Regex.IsMatch(defaultValue, "^0[xX][0-9a-fA-F]+$");
                }
                else if (type == typeof(Guid))
                {
                    Guid guid;
                    return Guid.TryParseExact(defaultValue, "D", out guid);
                }
                else if (type == typeof(DateTimeOffset))
                {
                    DateTimeOffset dateTimeOffset;
                    return DateTimeOffset.TryParse(defaultValue, out dateTimeOffset);
                }
                else if (type == typeof(TimeSpan))
                {
                    // Time defaults take the form the storage schema reads, for example 12:30:00.0000000Z.
                    DateTime time;
                    return DateTime.TryParseExact(defaultValue, @"HH\:mm\:ss.fffffffZ", CultureInfo.InvariantCulture,
                        DateTimeStyles.NoCurrentDateDefault | DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time);
                }
                else
                {
                    // Only the exception matters here; the converted value is discarded.
                    Convert.ChangeType(defaultValue, type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public virtual void ManifestizeFunction(StorageFunction func)
        {
        }

        /// <summary>
        /// Same fitting as for columns, with one difference: a length, scale or precision below the
        /// facet minimum becomes -1, meaning unspecified, instead of being raised to the minimum.
        /// </summary>
        public virtual void ManifestizeParameter(StorageParameter param, Type dataType, int maxLength, int precision, int scale, bool isUnsigned, bool isLong)
        {
            var serverTypeName = param.Type;
            var type = this.ManifestizeDataType(dataType, serverTypeName, maxLength, precision, scale, isUnsigned, isLong);
            if (type != null)
            {
                param.Type = type.Name;
                // StoragePrimitiveType is set only on a provider mapping; SetParameterDbType reads
                // it and throws NullReferenceException when it was never set.
                param.StoragePrimitiveType = type;
            }
            else
                type = this.GetEdmPrimitiveType(serverTypeName, precision, scale);

            if (type != null)
            {
                if (type.MaxLength == null || type.MaxLength.IsConstant)
                {
                    param.MaxLength = -1;
                }
                else
                {
                    param.MaxLength = this.ManifestizeMaxLength(type, param.MaxLength);
                    if (param.MaxLength > type.MaxLength.MaxValue)
                        param.MaxLength = type.MaxLength.MaxValue;
                    else if (param.MaxLength < type.MaxLength.MinValue)
                        param.MaxLength = -1;
                }

                // The old scale is saved before the property is overwritten, so ManifestizeScale
                // sees the caller's value and not -1.
                var value = param.Scale;
                if (type.Scale == null || type.Scale.IsConstant)
                {
                    param.Scale = -1;
                }
                else
                {
                    param.Scale = this.ManifestizeScale(type, value);
                    if (param.Scale > type.Scale.MaxValue)
                        param.Scale = type.Scale.MaxValue;
                    else if (param.Scale < type.Scale.MinValue)
                        param.Scale = -1;
                }

                value = param.Precision;
                if (type.Precision == null || type.Precision.IsConstant)
                {
                    param.Precision = -1;
                }
                else
                {
                    param.Precision = this.ManifestizePrecision(type, value);
                    if (param.Precision > type.Precision.MaxValue)
                        param.Precision = type.Precision.MaxValue;
                    else if (param.Precision < type.Precision.MinValue)
                        param.Precision = -1;
                }
            }
        }

        /// <summary>
        /// Falls back to the unchanged server type name when neither the provider mapping nor a
        /// catalogue lookup finds a type.
        /// </summary>
        public virtual string ManifestizeReturnType(Type dataType, string serverTypeName, int maxLength, int precision, int scale, bool isUnsigned, bool isLong)
        {
            var type = this.ManifestizeDataType(dataType, serverTypeName, maxLength, precision, scale, isUnsigned, isLong);
            if (type == null)
                type = this.GetEdmPrimitiveType(serverTypeName, precision, scale);
            if (type == null)
                return serverTypeName;
            else
                return type.Name;
        }

        /// <summary>
        /// Wraps the loose values in a throwaway column so providers implement a single
        /// DbColumn-based mapping.
        /// </summary>
        public StoragePrimitiveType ManifestizeDataType(Type dataType, string serverTypeName, int maxLength, int precision, int scale, bool isUnsigned, bool isLong)
        {
            var dbColumn = new DbColumn(null);
            dbColumn.DataType = dataType;
            dbColumn.ServerDataType = serverTypeName;
            dbColumn.MaxLength = maxLength;
            dbColumn.Precision = precision;
            dbColumn.Scale = scale;
            dbColumn.IsUnsigned = isUnsigned;
            dbColumn.IsLong = isLong;
            return this.ManifestizeDataType(dbColumn);
        }

        public virtual StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
        {
            return null;
        }

        /// <summary>
        /// Constant facets always give their default; -1 means unbounded and passes through. Values
        /// below the minimum are raised to it and values above the maximum are capped; for example,
        /// with a range of 1 to 8000, 0 becomes 1 and 9000 becomes 8000.
        /// </summary>
        public virtual int ManifestizeMaxLength(StoragePrimitiveType primitiveType, int maxLength)
        {
            // mysql returns -1 for MEDIUMBLOB, MEDIUMTEXT, LONGTEXT, LONGBLOB
            if (primitiveType.MaxLength != null)
            {
                if (primitiveType.MaxLength.IsConstant)
                    return primitiveType.MaxLength.DefaultValue;

                if (maxLength == -1)
                    return -1;

                if (maxLength < primitiveType.MaxLength.MinValue)
                    return primitiveType.MaxLength.MinValue;

                if (primitiveType.MaxLength.MinValue <= maxLength && maxLength <= primitiveType.MaxLength.MaxValue)
                    return maxLength;

                return primitiveType.MaxLength.MaxValue;
            }

            return -1;
        }

        /// <summary>
        /// Unlike length, an out-of-range precision is not clamped but becomes -1; for example,
        /// with a range of 1 to 38, 40 becomes -1. The callers' later MaxValue checks therefore
        /// never fire for values from this base method.
        /// </summary>
        public virtual int ManifestizePrecision(StoragePrimitiveType primitiveType, int precision)
        {
            if (primitiveType.Precision != null)
            {
                if (primitiveType.Precision.IsConstant)
                    return primitiveType.Precision.DefaultValue;

                if (precision == -1)
                    return -1;

                if (primitiveType.Precision.MinValue <= precision && precision <= primitiveType.Precision.MaxValue)
                    return precision;
            }

            return -1;
        }

        /// <summary>
        /// Same rule as precision: a constant facet gives its default, and an out-of-range or
        /// missing facet gives -1.
        /// </summary>
        public virtual int ManifestizeScale(StoragePrimitiveType primitiveType, int scale)
        {
            if (primitiveType.Scale != null)
            {
                if (primitiveType.Scale.IsConstant)
                    return primitiveType.Scale.DefaultValue;

                if (scale == -1)
                    return -1;

                if (primitiveType.Scale.MinValue <= scale && scale <= primitiveType.Scale.MaxValue)
                    return scale;
            }

            return -1;
        }

        public virtual int ManifestizeCSDLPrecision(StoragePrimitiveType primitiveType, int precision)
        {
            return precision;
        }

        public virtual int ManifestizeCSDLScale(StoragePrimitiveType primitiveType, int scale)
        {
            return scale;
        }

        /// <summary>
        /// Throws NullReferenceException when the parameter has no StoragePrimitiveType.
        /// DateTimeOffset and any unlisted kind leave the DbType as it was.
        /// </summary>
        public virtual void SetParameterDbType(DbParameter dbParam, StorageParameter param)
        {
            switch (param.StoragePrimitiveType.EntityDataType)
            {
                case EntityDataType.Binary:
                    dbParam.DbType = DbType.Binary;
                    break;
                case EntityDataType.Boolean:
                    dbParam.DbType = DbType.Boolean;
                    break;
                case EntityDataType.Byte:
                    dbParam.DbType = DbType.Byte;
                    break;
                case EntityDataType.Time:
                    dbParam.DbType = DbType.Time;
                    break;
                case EntityDataType.DateTime:
                    dbParam.DbType = DbType.DateTime;
                    break;
                case EntityDataType.Decimal:
                    dbParam.DbType = DbType.Decimal;
                    break;
                case EntityDataType.Double:
                    dbParam.DbType = DbType.Double;
                    break;
                case EntityDataType.Guid:
                    dbParam.DbType = DbType.Guid;
                    break;
                case EntityDataType.Single:
                    dbParam.DbType = DbType.Single;
                    break;
                case EntityDataType.SByte:
                    dbParam.DbType = DbType.SByte;
                    break;
                case EntityDataType.Int16:
                    dbParam.DbType = DbType.Int16;
                    break;
                case EntityDataType.Int32:
                    dbParam.DbType = DbType.Int32;
                    break;
                case EntityDataType.Int64:
                    dbParam.DbType = DbType.Int64;
                    break;
                case EntityDataType.String:
                    dbParam.DbType = DbType.String;
                    break;
                case EntityDataType.DateTimeOffset:
                    break;
            }
        }

        /// <summary>
        /// Returns the cached services object for the version, or loads it once. Failures come back
        /// as an exception object instead of being thrown, so callers must check the result's type.
        /// Failures are not cached and will be retried on each call.
        /// </summary>
        public object GetDbProviderServices(EntityFrameworkVersion version)
        {
            var typeName = this.GetDbProviderServicesTypeName(version);
            // A null type name means the provider has none for this version; this check comes
            // before the cache so such versions never get an entry.
            if (typeName == null)
                return null;

            object dbProviderServices;
            if (this.dbProviderServices.TryGetValue(version, out dbProviderServices))
                return dbProviderServices;

            Assembly factoryAssembly;
            try
            {
                factoryAssembly = ProviderAssemblyLocator.GetProviderAssembly(InvariantProviderName, version, true);
                if (factoryAssembly == null)
                {
                    return new InvalidOperationException("Can't load provider assembly.");
                }
            }
            catch (Exception ex)
            {
                return ex;
            }

            // Passing true makes a missing type throw TypeLoadException; this one is not caught,
            // unlike the assembly load errors above.
            Type type = factoryAssembly.GetType(typeName, true);

            // A static Instance field is tried first, then a static Instance property, and only
            // then a new instance created through a non-public constructor.
            FieldInfo instanceField = type.GetField("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (instanceField != null)
            {
                dbProviderServices = instanceField.GetValue(null);
            }
            else
            {
                PropertyInfo instanceProperty = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (instanceProperty != null)
                {
                    dbProviderServices = instanceProperty.GetValue(null, null);
                }
                else
                {
                    dbProviderServices = Activator.CreateInstance(type, true);
                }
            }

            if (dbProviderServices == null)
            {
                return new InvalidOperationException("Unexpected EF provider implementation.");
            }
            else
            {
                // Add would throw on a duplicate key if two threads load the same version at once,
                // since the dictionary is not locked.
                this.dbProviderServices.Add(version, dbProviderServices);
                return dbProviderServices;
            }
        }

        protected virtual string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return null;
        }
    }
}
