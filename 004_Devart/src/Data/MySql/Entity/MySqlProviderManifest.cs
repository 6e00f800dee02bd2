/*
 * Maps between MySQL store types and EDM types for Entity Framework. The manifest XML is read from
 * an embedded resource and filtered to drop spatial types and MBR functions before the base
 * ProviderContext receives it. GetEdmType turns a store type usage into an EDM one,
 * CreateFacetedTypeUsage goes the other way by picking a store type from an EDM kind and its
 * facets, and BuildStoreTypeName produces the final type text, rewriting some names for MySQL.
 * ResolveStoreType supplies the PrimitiveKind and numeric code for each store name;
 * GetBestFitStoreStringType passes the same codes.
 */
using System;
using System.Data.Metadata.Edm;
using Devart.Data.MySql;
using Devart.Common.Entity;
using System.Xml;
using SSpace = System.Data.Metadata.Edm;

namespace Devart.Data.MySql.Entity
{
  /// <summary>
  /// The Entity-SQL/SSDL-to-MySQL homogenizing metadata provider
  /// </summary>
  internal class MySqlProviderManifest : ProviderContext
  {
    /// <summary>
    /// Casts the base wrapper to MySqlContext; BuildStoreTypeName uses it to ask whether the server
    /// supports binary GUIDs.
    /// </summary>
    internal MySqlContext GetServerCapabilities()
    {
      return (MySqlContext)base.Wrapper;
    }

    /// <summary>
    /// Constructs a new MySqlProviderManifest with the specified <paramref name="wrapped"/> context
    /// </summary>
    /// <param name="wrapped">The MySQL provider context</param>
    public MySqlProviderManifest(MySqlContext wrapped)
      : base(wrapped, LoadManifest())
    {
    }

    private static System.Xml.XmlReader LoadManifest()
    {
      // The manifest is read from an embedded resource by its full name, and the filter runs over
      // it before the reader reaches the base constructor, so removed entries never enter the
      // metadata.
      System.Xml.XmlReader xr = ProviderContext.LoadStream("Devart.Data.MySql.Entity.ProviderManifest.ProviderManifest.xml");
      ManifestFilter visitor = new ManifestFilter();
      return visitor.VisitDoc(xr);
    }

    #region Visitor

    private class ManifestFilter : ProviderContext.ManifestFilterBase
    {
      /// <summary>
      /// Removes the spatial types from the provider manifest
      /// </summary>
      protected override void SkipSpatialAttribute(XmlNode Node, XmlAttribute NameAttribute, ref bool RemoveChild)
      {
        // RemoveChild is passed by reference and only ever set to true here, so a flag already
        // raised elsewhere stays raised; a type named spatial_geometry is dropped, while plain
        // geometry is kept.
        if (NameAttribute.Value == "spatial_geometry" || NameAttribute.Value == "spatial_geography")
        {
          RemoveChild = true;
          return;
        }
      }

      /// <summary>
      /// Removes the MBR functions from the provider manifest
      /// </summary>
      protected override void SkipMbrAttribute(XmlAttribute LengthAttribute, ref bool RemoveChild)
      {
        // Any value beginning with MBR, such as MBRContains, marks the node for removal; other
        // values leave RemoveChild as it was.
        if (LengthAttribute.Value.StartsWith("MBR"))
        {
          RemoveChild = true;
          return;
        }
      }
    }

    #endregion Visitor

    #region Public Surface

    public override string NamespaceName
    {
      // CreateFacetedTypeUsage compares a type's namespace with this value to decide whether the
      // type already names a MySQL store type.
      get { return "Devart.Data.MySql"; }
    }

    public override System.Data.Metadata.Edm.TypeUsage GetEdmType(System.Data.Metadata.Edm.TypeUsage storeType)
    {
      if (storeType == null)
        throw new ArgumentNullException("storeType");

      // Store names are lowercased before lookup, so VARCHAR and varchar resolve the same way; a
      // name missing from the map throws before any facet is read.
      string storetypeName = storeType.EdmType.Name.ToLowerInvariant();
      PrimitiveType primitiveType;
      if (!StoreTypeNameToEdmPrimitiveType.TryGetValue(storetypeName, out primitiveType))
        throw CreateConversionException(storetypeName);

      // These are defaults for the string and binary cases; each case below overrides what it
      // needs before the second switch builds the usage.
      int maxLength = 0;
      bool isUnicode = true;
      bool isFixedLength = false;
      bool isUnbounded = true;
      PrimitiveTypeKind storeTypeKind;
      switch (storetypeName)
      {
        case "boolean":
        case "sbyte":
        case "tinyint":
        case "smallint":
        case "int":
        case "bigint":
        case "bit":
        case "uniqueidentifier":
          // Integer, bit, boolean and uniqueidentifier usages carry no facets, so the default
          // usage of the mapped EDM type is enough.
          return TypeUsage.CreateDefaultTypeUsage(primitiveType);

        case "varchar":
          storeTypeKind = PrimitiveTypeKind.String;
          // Without a MaxLength facet the string is unbounded.
          isUnbounded = !FacetReader.TryGetMaxLengthFromTypeUsage(storeType, out maxLength);
          // A length of 65535 is also treated as unbounded, so varchar(65535) becomes a string
          // with no MaxLength.
          if (maxLength == 65535)
            isUnbounded = true;
          // A varchar with no Unicode facet is taken as non-Unicode.
          if (!FacetReader.TryGetUnicodeFromTypeUsage(storeType, out isUnicode))
            isUnicode = false;
          isFixedLength = false;
          break;

        case "char":
          storeTypeKind = PrimitiveTypeKind.String;
          isUnbounded = !FacetReader.TryGetMaxLengthFromTypeUsage(storeType, out maxLength);
          isUnicode = false;
          isFixedLength = true;
          break;

        case "nvarchar":
          storeTypeKind = PrimitiveTypeKind.String;
          isUnbounded = !FacetReader.TryGetMaxLengthFromTypeUsage(storeType, out maxLength);
          isUnicode = true;
          isFixedLength = false;
          break;

        case "nchar":
          storeTypeKind = PrimitiveTypeKind.String;
          isUnbounded = !FacetReader.TryGetMaxLengthFromTypeUsage(storeType, out maxLength);
          isUnicode = true;
          isFixedLength = true;
          break;

        // variable length strings
        case "text":
        case "tinytext":
        case "mediumtext":
        case "longtext":
        case "set":
        case "enum":
        case "varchar(max)":
          // Text-like, set, enum and varchar(max) types carry no length and map to unbounded
          // non-Unicode strings.
          storeTypeKind = PrimitiveTypeKind.String;
          isUnbounded = true;
          isUnicode = false;
          isFixedLength = false;
          break;

        case "xml":
        case "json":
        case "ntext":
        case "nvarchar(max)":
          // xml, json, ntext and nvarchar(max) map to unbounded Unicode strings.
          storeTypeKind = PrimitiveTypeKind.String;
          isUnbounded = true;
          isUnicode = true;
          isFixedLength = false;
          break;

        // variable length binary
        case "blob":
        // Binary kinds keep MaxLength when it is given. Note that "binary" is reported here as
        // fixed length.
        case "tinyblob":
        case "mediumblob":
        case "longblob":
        case "binary":
          // These keep MaxLength when the facet exists, and only binary is marked fixed;
          // binary(16) becomes a fixed binary of length 16, while a blob with MaxLength 100 stays
          // variable length.
          storeTypeKind = PrimitiveTypeKind.Binary;
          isUnbounded = !FacetReader.TryGetMaxLengthFromTypeUsage(storeType, out maxLength);
          isFixedLength = storetypeName == "binary";
          break;

        case "varbinary":
        case "geometry":
          storeTypeKind = PrimitiveTypeKind.Binary;
          // geometry is handled like varbinary: variable length binary, bounded only when
          // MaxLength is present.
          isUnbounded = !FacetReader.TryGetMaxLengthFromTypeUsage(storeType, out maxLength);
          isFixedLength = false;
          break;

        case "image":
        case "varbinary(max)":
          storeTypeKind = PrimitiveTypeKind.Binary;
          // image and varbinary(max) are always unbounded, whatever their facets say.
          isUnbounded = true;
          isFixedLength = false;
          break;

        // time stamp
        case "rowversion":
          // rowversion becomes a non-fixed binary of exactly 8 bytes.
          return TypeUsage.CreateBinaryTypeUsage(primitiveType, false, 8);

        // floating point numerics
        case "double":
        case "float":
        case "real":
          return TypeUsage.CreateDefaultTypeUsage(primitiveType);

        // fixed precision and scale numerics
        case "decimal":
        case "numeric":
          {
            byte precision;
            byte scale;
            // Precision and scale are used only when both are present; decimal(12,2) keeps 12 and
            // 2, but if either facet is missing the default decimal usage is returned.
            if (FacetReader.TryGetPrecisionFromTypeUsage(storeType, out precision) && FacetReader.TryGetScaleFromTypeUsage(storeType, out scale))
              return TypeUsage.CreateDecimalTypeUsage(primitiveType, precision, scale);
            else
              return TypeUsage.CreateDecimalTypeUsage(primitiveType);
          }
        case "money":    // precision: 19, scale: 4
          return TypeUsage.CreateDecimalTypeUsage(primitiveType, (byte)19, (byte)4);
        case "smallmoney":    // precision: 10, scale: 4
          return TypeUsage.CreateDecimalTypeUsage(primitiveType, (byte)10, (byte)4);

        // variable precision dates
        case "time":
          // Date and time types are mapped without precision, whatever facets the store type has.
          return TypeUsage.CreateTimeTypeUsage(primitiveType, null);

        case "datetime":
        case "date":
        case "timestamp":
        case "smalldatetime":
          return TypeUsage.CreateDateTimeTypeUsage(primitiveType, null);

        case "datetimeoffset":
          return TypeUsage.CreateDateTimeOffsetTypeUsage(primitiveType, null);

        case "guid":
          return TypeUsage.CreateDefaultTypeUsage(primitiveType);
        default:
          // A name that is in the lookup map but not handled above also throws here.
          throw CreateConversionException(storetypeName);
      }

      // Every case that breaks out of the first switch sets storeTypeKind to String or Binary, so
      // only those two kinds arrive here; when unbounded, maxLength is not passed on.
      switch (storeTypeKind)
      {
        case PrimitiveTypeKind.String:
          return isUnbounded ? TypeUsage.CreateStringTypeUsage(primitiveType, isUnicode, isFixedLength) : TypeUsage.CreateStringTypeUsage(primitiveType, isUnicode, isFixedLength, maxLength);
        case PrimitiveTypeKind.Binary:
          return isUnbounded ? TypeUsage.CreateBinaryTypeUsage(primitiveType, isFixedLength) : TypeUsage.CreateBinaryTypeUsage(primitiveType, isFixedLength, maxLength);
      }

      throw CreateConversionException(storetypeName);
    }

    internal override TypeUsage CreateFacetedTypeUsage(TypeUsage storeType, PrimitiveTypeKind EdmKind, string storeTypeName)
    {
      ReadOnlyMetadataCollection<Facet> facets = storeType.Facets;

      // look up the next higher precedence EDM type based on the store type
      switch (EdmKind)
      {
        case PrimitiveTypeKind.Binary:
          // A FixedLength facet without a value stays null rather than false, so the later "==
          // true" test treats an unknown setting as not fixed.
          bool? isFixedLength = facets[FacetNames.FixedLength].Value == null ? null : (bool?)facets[FacetNames.FixedLength].Value;
          Facet facetMaxLength = facets[FacetNames.MaxLength];
          // MaxLength 9000, a missing value or an unbounded facet makes the binary unbounded, and
          // maxLength then becomes int.MinValue; MaxLength 8000 stays bounded.
          bool isUnbounded = facetMaxLength.IsUnbounded || facetMaxLength.Value == null || (int)facetMaxLength.Value > 8000;
          // @maxLength size must exceed 8000 to be considered unbounded, not only large; if size is unknown it must be unbounded
          int maxLength = !isUnbounded ? (int)facetMaxLength.Value : int.MinValue;

          string edmTypeName = null;
          // Only a type already in this provider's namespace contributes its own name; types from
          // other namespaces fall through to the best-fit rules below.
          if (storeType.EdmType.NamespaceName == NamespaceName)
          {
            edmTypeName = storeType.EdmType.Name.ToLowerInvariant();
          }

          if (!string.IsNullOrEmpty(edmTypeName))
          {
            switch (edmTypeName)
            {
              case "binary":
                // Known MySQL binary names keep their name: binary and varbinary take the computed
                // length, while the blob types and rowversion take none.
                return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["binary"], true, maxLength);
              case "varbinary":
                return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["varbinary"], false, maxLength);
              case "blob":
              case "tinyblob":
              case "mediumblob":
              case "longblob":
                return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType[edmTypeName], false);
              case "rowversion":
                return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["rowversion"], false);
            }
          }

          // An unbounded binary with no provider name becomes longblob.
          if (isUnbounded)
            return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["longblob"], false);

          // An 8-byte binary with the fixed concurrency mode is mapped to 'rowversion'.
          Facet concurrencyModeFacet;
          // ConcurrencyMode is looked up ignoring case and compared with "Fixed" through its
          // string form; MaxLength 8 with ConcurrencyMode Fixed gives rowversion, while MaxLength
          // 8 without it gives varbinary(8), or binary(8) if fixed.
          if (maxLength == 8
            && facets.TryGetValue("ConcurrencyMode", true, out concurrencyModeFacet)
            && concurrencyModeFacet.Value != null && concurrencyModeFacet.Value.ToString() == "Fixed"
            )
          {
            return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["rowversion"], false);
          }
          // Apply a best fit type to represent the requested binary.
          if (isFixedLength == true && maxLength <= 255)
          {
            // A fixed length up to 255 bytes gives binary(n); a fixed length of 300 instead falls
            // to varbinary(300) in the next branch.
            return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["binary"], true, maxLength);
          }
          else if (maxLength <= 65535)
          {
            // Bounded lengths reaching this point are at most 8000 because of the unbounded test
            // above, so MaxLength 5000 gives varbinary(5000).
            return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["varbinary"], false, maxLength);
          }
          else
          {
            return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["longblob"], false);
          }
        case PrimitiveTypeKind.Boolean:
          // Scalar kinds map one to one onto manifest store names; Byte uses tinyint, which
          // BuildStoreTypeName writes as tinyint unsigned, and SByte uses sbyte, which it writes
          // as tinyint.
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["boolean"]);
        case PrimitiveTypeKind.SByte:
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["sbyte"]);
        case PrimitiveTypeKind.Byte:
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["tinyint"]);
        case PrimitiveTypeKind.DateTime:
          // datetime is the fallback store name; a provider type name such as timestamp or date
          // replaces it.
          string dateTimeTypeName = "datetime";
          if (storeType.EdmType.NamespaceName == NamespaceName)
            dateTimeTypeName = storeType.EdmType.Name.ToLowerInvariant();

          byte dateTimeStorePrecision;
          // Precision is dropped for date even when given; datetime with precision 3 keeps 3,
          // while date with precision 3 gets none.
          if (FacetReader.TryGetPrecisionFromTypeUsage(storeType, out dateTimeStorePrecision) && dateTimeTypeName != "date")
            return TypeUsage.CreateDateTimeTypeUsage(StoreTypeNameToStorePrimitiveType[dateTimeTypeName], dateTimeStorePrecision);
          else
            return TypeUsage.CreateDateTimeTypeUsage(StoreTypeNameToStorePrimitiveType[dateTimeTypeName], null);
        case PrimitiveTypeKind.DateTimeOffset:
          byte dateTimeOffsetStorePrecision;
          // Precision is passed on only when the facet can be read, otherwise null.
          return TypeUsage.CreateDateTimeOffsetTypeUsage(StoreTypeNameToStorePrimitiveType["datetimeoffset"]
            , FacetReader.TryGetPrecisionFromTypeUsage(storeType, out dateTimeOffsetStorePrecision) ? dateTimeOffsetStorePrecision : (byte?)null);
        case PrimitiveTypeKind.Time:
          byte timeStorePrecsion;
          return TypeUsage.CreateTimeTypeUsage(StoreTypeNameToStorePrimitiveType["time"]
            , FacetReader.TryGetPrecisionFromTypeUsage(storeType, out timeStorePrecsion) ? timeStorePrecsion : (byte?)null);
        case PrimitiveTypeKind.Decimal:
          byte precision, scale;
          // A missing precision or scale defaults to 10 and 0, so a bare decimal becomes
          // decimal(10,0).
          if (!FacetReader.TryGetPrecisionFromTypeUsage(storeType, out precision))
            precision = 10;
          if (!FacetReader.TryGetScaleFromTypeUsage(storeType, out scale))
            scale = 0;
          return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["decimal"], precision, scale);
        case PrimitiveTypeKind.Double:
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["double"]);
        case PrimitiveTypeKind.Single:
          // Single maps to float, and Double maps to double.
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["float"]);
        case PrimitiveTypeKind.Guid:
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["guid"]);
        case PrimitiveTypeKind.Int16:
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["smallint"]);
        case PrimitiveTypeKind.Int32:
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["int"]);
        case PrimitiveTypeKind.Int64:
          return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["bigint"]);
        case PrimitiveTypeKind.String:
          string edmProviderTypeName = null;
          // As with binary, only a type in this namespace passes its name on to the string best
          // fit.
          if (storeType.EdmType.NamespaceName == NamespaceName)
          {
            edmProviderTypeName = storeType.EdmType.Name.ToLowerInvariant();
          }

          return GetBestFitStoreStringType(storeType, facets, edmProviderTypeName);

        default:
          // Any other EDM kind throws.
          throw CreateGetEdmTypeArgumentException(storeType, EdmKind);
      }
    }

    protected override string BuildStoreTypeName(TypeUsage storeType, bool isPrimitive, string storeTypeName)
    {
      // careful: do not rely on storeTypeName, because it may be unassigned
      PrimitiveType t = (PrimitiveType)storeType.EdmType;
      // The kind and name come from the usage's own type; storeTypeName overrides the name only
      // when it is non-empty.
      PrimitiveTypeKind k = t.PrimitiveTypeKind;
      string n = t.Name;

      switch (k)
      {
        case PrimitiveTypeKind.DateTime:
        case SSpace.PrimitiveTypeKind.DateTimeOffset:
        case SSpace.PrimitiveTypeKind.Time:
          {
            string edmProviderName = n;
            if (k == SSpace.PrimitiveTypeKind.DateTimeOffset)
              edmProviderName = "datetime"; // for the declared type name
            if (!string.IsNullOrEmpty(storeTypeName) && storeTypeName != "datetimeoffset")
              edmProviderName = storeTypeName; // Always honor 'storeTypeName' over the type with which this StoreTypeUsage was created, if given.

            // Provide precision if it is explicitly specified.
            byte providerManifestTokenPrecision = 0;
            Facet facet;
            // Precision is appended only when the facet is not constant, has a value and is not
            // zero; datetime with Precision 6 gives "datetime(6)", and precision 0 gives just
            // "datetime". The unboxing cast needs the value to be a byte.
            if (storeType.Facets.TryGetValue(FacetNames.Precision, false, out facet)
              && facet != null && !facet.Description.IsConstant && facet.Value != null)
              providerManifestTokenPrecision = (byte)facet.Value;

            if (providerManifestTokenPrecision != 0)
              return edmProviderName + "(" + providerManifestTokenPrecision.ToString() + ")";
            else
              return edmProviderName;
          }
        case PrimitiveTypeKind.Binary:
          // we do not rely on storeTypeName, because it may NOT be assigned
          string edmProviderTypeName = n;
          if (!string.IsNullOrEmpty(storeTypeName))
            edmProviderTypeName = storeTypeName;

          // rowversion is written as timestamp; other binary names go through the base naming.
          if (edmProviderTypeName == "rowversion")
            return "timestamp";
          break;

          default:
          break;
      }
      // The base builds the name from the usage; the switch below rewrites names that MySQL does
      // not take as they are.
      string tokenTypeName = base.BuildStoreTypeName(storeType, isPrimitive, storeTypeName);
      switch (tokenTypeName)
      {
        case "boolean":
          // boolean is stored as bit(1), sbyte as a signed tinyint, and tinyint as tinyint
          // unsigned.
          return "bit(1)";
        case "sbyte":
          return "tinyint";
        case "tinyint":
          return "tinyint unsigned";
        case "guid":
          // Whether a GUID becomes binary(16) or char(36) depends on the server context's
          // capability check, so the same model can yield different DDL per server.
          if (GetServerCapabilities().IsMySQLBinaryGuidForEntityFrameworkSupported())
            return "binary(16)";
          else
            return "char(36)";
      }
      // Only the exact text varchar(65535) is shortened to varchar(4000); other varchar lengths
      // pass through unchanged.
      if (tokenTypeName == "varchar(65535)")
        return "varchar(4000)";
      return tokenTypeName;
    }

    #endregion //Public surface

    #region Store types

    internal override int GetStoreTypeCode(string storeTypeName)
    {
      PrimitiveKind dataType;
      // Only the numeric code is needed here, so the kind is discarded.
      return ResolveStoreType(storeTypeName, out dataType);
    }

    internal override int ResolveStoreType(string storeTypeName, out PrimitiveKind dataType)
    {
      int mysqlTypeId;

      // Matching is exact and case-sensitive; unlike GetEdmType there is no lowercasing, so "INT"
      // throws.
      switch (storeTypeName)
      {
        case "tinyint":
        case "sbyte":
          {
            dataType = PrimitiveKind.Int32;
            mysqlTypeId = 16;
            break;
          }
        case "smallint":
          {
            dataType = PrimitiveKind.Int64;
            mysqlTypeId = 12;
            break;
          }
        case "int":
          {
            // Kinds line up with ClrTypeMapper.GetClrType: int maps to PrimitiveKind.SByte, whose
            // CLR type is int, and bigint's UInt32 yields long.
            dataType = PrimitiveKind.SByte;
            mysqlTypeId = 11;
            break;
          }
        case "bigint":
          {
            dataType = PrimitiveKind.UInt32;
            mysqlTypeId = 1;
            break;
          }
        case "float":
          {
            dataType = PrimitiveKind.Int16;
            mysqlTypeId = 10;
            break;
          }
        case "double":
        case "real":
          {
            dataType = PrimitiveKind.Single;
            mysqlTypeId = 9;
            break;
          }
        case "decimal":
        case "numeric":
        case "money":
        case "smallmoney":
          {
            dataType = PrimitiveKind.Double;
            mysqlTypeId = 8;
            break;
          }
        case "char":
        case "nchar":
          {
            dataType = PrimitiveKind.String;
            mysqlTypeId = 5;
            break;
          }
        case "varchar":
        case "nvarchar":
          {
            dataType = PrimitiveKind.String;
            mysqlTypeId = 18;
            break;
          }
        case "text":
        case "tinytext":
        case "mediumtext":
        case "longtext":
        case "xml":
        {
            dataType = PrimitiveKind.String;
            mysqlTypeId = 13;
            break;
        }
        // json shares text's kind and code 13.
        case "json":
        {
            dataType = PrimitiveKind.String;
            // treated as text
            mysqlTypeId = 13;
            break;
        }
        case "binary":
          {
            dataType = PrimitiveKind.Binary;
            mysqlTypeId = 2;
            break;
          }
        case "varbinary":
          {
            dataType = PrimitiveKind.Binary;
            mysqlTypeId = 17;
            break;
          }
        case "blob":
        case "tinyblob":
        case "mediumblob":
        case "longblob":
          {
            dataType = PrimitiveKind.Binary;
            mysqlTypeId = 4;
            break;
          }
        case "timestamp":
          {
            dataType = PrimitiveKind.Byte;
            mysqlTypeId = 15;
            break;
          }
        case "datetime":
          {
            dataType = PrimitiveKind.Byte;
            mysqlTypeId = 7;
            break;
          }
        case "date":
          {
            dataType = PrimitiveKind.Byte;
            mysqlTypeId = 6;
            break;
          }
        case "time":
          {
            dataType = PrimitiveKind.Time;
            mysqlTypeId = 14;
            break;
          }
        case "datetimeoffset":
          {
            dataType = PrimitiveKind.DateTimeOffset;
            // Codes are not unique: datetime and datetimeoffset share 7, bit and boolean share 3,
            // the blob types and geometry share 4, and set, enum and both spatial names share 0.
            mysqlTypeId = 7;
            break;
          }
        case "rowversion":
          {
            dataType = PrimitiveKind.Binary;
            mysqlTypeId = 22;
            break;
          }
        case "set":
        case "enum":
          {
            dataType = PrimitiveKind.String;
            mysqlTypeId = 0;
            break;
          }
        case "bit":
          {
            dataType = PrimitiveKind.UInt32;
            mysqlTypeId = 3;
            break;
          }
        case "spatial_geometry":
          {
            dataType = PrimitiveKind.Xml;
            mysqlTypeId = 0;
            break;
          }
        case "spatial_geography":
          {
            dataType = PrimitiveKind.Geography;
            mysqlTypeId = 0;
            break;
          }
        case "geometry":
          {
            dataType = PrimitiveKind.Binary;
            mysqlTypeId = 4;
            break;
          }
        case "guid":
          {
            dataType = PrimitiveKind.Guid;
            mysqlTypeId = 20;
            break;
          }
        case "boolean":
          {
            dataType = PrimitiveKind.Boolean;
            mysqlTypeId = 3;
            break;
          }
        default:
          {
            // Any unlisted name throws InvalidOperationException, including names GetEdmType
            // accepts, such as uniqueidentifier, image or ntext.
            throw new InvalidOperationException(string.Format("Unexpected store type '{0}'.", storeTypeName));
          }
      }

      return mysqlTypeId;
    }

    private TypeUsage GetBestFitStoreStringType(TypeUsage storeType, ReadOnlyMetadataCollection<Facet> facets, string edmProviderTypeName)
    {
      // An unbounded or valueless MaxLength leaves maxLength at int.MaxValue, which the checks
      // below count as longer than 65000.
      int maxLength = int.MaxValue;
      Facet facetMaxLength = facets[FacetNames.MaxLength];
      if (!facetMaxLength.IsUnbounded && facetMaxLength.Value != null)
      {
        maxLength = (int)facetMaxLength.Value;
      }
      bool isFixedLength = false;
      // A FixedLength facet without a value counts as not fixed.
      if (facets[FacetNames.FixedLength].Value != null)
      {
        isFixedLength = (bool)facets[FacetNames.FixedLength].Value;
      }
      MySqlDataType stringType = MySqlDataType.Unknown;
      if (!string.IsNullOrEmpty(edmProviderTypeName))
      {
        switch (edmProviderTypeName)
        {
          case "varchar":
            stringType = MySqlDataType.VarChar;
            // A varchar longer than 65000 is cut to 4000, so MaxLength 70000 gives varchar(4000).
            if (maxLength > 65000)
              maxLength = 4000;
            break;
          case "char":
            stringType = MySqlDataType.Char;
            // char is capped at 255.
            if (maxLength > 255)
              maxLength = 255;
            break;
          case "text":
          case "longtext":
          case "mediumtext":
          case "tinytext":
          case "json":
            // Text kinds, json included, keep their own name, and the text usage below gets no
            // length.
            stringType = MySqlDataType.Text;
            break;
        }
      }

      if (stringType == MySqlDataType.Unknown)
      {
        // Without a provider name, a fixed length picks char, a length over 65000 or no length at
        // all picks longtext, and anything else picks varchar; MaxLength 100, not fixed, gives
        // varchar(100).
        if (isFixedLength)
          stringType = MySqlDataType.Char;
        else if (maxLength > 65000)
        {
          stringType = MySqlDataType.Text;
          edmProviderTypeName = "longtext";
        }
        else
          stringType = MySqlDataType.VarChar;
      }

      TypeUsage result;
      // The trailing numbers match ResolveStoreType's codes for text, char and varchar, and all
      // three results are created as Unicode.
      if (stringType == MySqlDataType.Text)
        result = CreateStringTypeUsage(edmProviderTypeName, true, false, null, 13);
      else if (stringType == MySqlDataType.Char)
        result = CreateStringTypeUsage("char", true, true, maxLength, 5);
      else
        result = CreateStringTypeUsage("varchar", true, false, maxLength, 18);

      return result;
    }

    #endregion
  }
}
