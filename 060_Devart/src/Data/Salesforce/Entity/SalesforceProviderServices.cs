/*
 * Maps Entity Framework primitive types and this provider's store types in both directions.
 * GetEdmType lowercases a store type name, looks it up in the base class's map, and builds a
 * TypeUsage carrying only the facets that kind supports. GetStoreTypeUsage goes the other way,
 * collapsing several EDM kinds onto a few store names. Strings and binaries keep a maximum length
 * only when one is known and, toward the store, at most 8000; otherwise they are built without a
 * length. GetStoreTypeIndex gives each store name a fixed index, and unknown names or kinds throw
 * exceptions.
 */
using System;
using System.Data.Common;
using System.Data.Metadata.Edm;
using System.Data.Common.CommandTrees;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Devart.Common.Entity;

namespace Devart.Data.Salesforce.Entity
{
  [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources")]
  internal class SalesforceProviderServices : ProviderServicesBase
  {
    private static XmlReader GetProviderManifest(ConnectionContext context)
    {
      return ProviderServicesBase.GetManifestReader("Devart.Data.Salesforce.Entity.ProviderManifest.ProviderManifest.xml");
    }

    public override TypeUsage GetEdmType(TypeUsage storeType)
    {
      if (storeType == null)
        throw new ArgumentNullException("storeType");
      // Lowercasing lets a name such as "String" match the lowercase case labels below; the
      // dictionary lookup uses the same lowercased key.
      string storeTypeName = storeType.EdmType.Name.ToLowerInvariant();
      // A name missing from the map fails here even if a case label exists for it; a name in the
      // map without a case label fails in the default branch instead.
      if (!this.StoreTypeNameToEdmPrimitiveType.ContainsKey(storeTypeName))
        throw new NotSupportedException(string.Format("The underlying provider does not support the type '{0}'.", storeTypeName));
      PrimitiveType edmPrimitiveType = this.StoreTypeNameToEdmPrimitiveType[storeTypeName];
      int maximumLength = 0;
      bool isUnicode = true;
      bool isFixedLength = false;
      bool hasNoMaxLength;
      switch (storeTypeName)
      {
        case "boolean":
        case "byte":
        case "int":
        case "double":
          return TypeUsage.CreateDefaultTypeUsage(edmPrimitiveType);
        case "string":
          // When no MaxLength value is found, the usage is built without a length. For example, a
          // facet of 255 gives a Unicode, variable-length string of 255.
          hasNoMaxLength = !FacetReader.TryGetMaxLength(storeType, out maximumLength);
          isUnicode = true;
          isFixedLength = false;
          if (hasNoMaxLength)
            return TypeUsage.CreateStringTypeUsage(edmPrimitiveType, isUnicode, isFixedLength);
          return TypeUsage.CreateStringTypeUsage(edmPrimitiveType, isUnicode, isFixedLength, maximumLength);
        case "time":
        case "date":
        case "datetime":
          // Time, date and datetime all become a DateTime usage, with null passed for precision.
          return TypeUsage.CreateDateTimeTypeUsage(edmPrimitiveType, null);
        case "binary":
          hasNoMaxLength = !FacetReader.TryGetMaxLength(storeType, out maximumLength);
          isFixedLength = false;
          if (hasNoMaxLength)
            return TypeUsage.CreateBinaryTypeUsage(edmPrimitiveType, isFixedLength);
          return TypeUsage.CreateBinaryTypeUsage(edmPrimitiveType, isFixedLength, maximumLength);
        default:
          throw new NotSupportedException(string.Format("The underlying provider does not support the type '{0}'.", storeTypeName));
      }
    }

    internal override TypeUsage GetStoreTypeUsage(TypeUsage edmType, PrimitiveTypeKind primitiveTypeKind, string typeName)
    {
      ReadOnlyMetadataCollection<Facet> facets = edmType.Facets;
      switch (primitiveTypeKind)
      {
        case PrimitiveTypeKind.Binary:
          Facet facet1 = facets[FacetNames.MaxLength];
          // Unsized means unbounded, no value, or over 8000. For example, 4000 keeps length 4000,
          // while 9000 gives a binary usage with no length.
          bool isUnsizedBinary = facet1.IsUnbounded || facet1.Value == null || (int) facet1.Value > 8000;
          int length = isUnsizedBinary ? int.MaxValue : (int) facet1.Value;
          if (isUnsizedBinary)
            return TypeUsage.CreateBinaryTypeUsage(this.StoreTypeNameToStorePrimitiveType["binary"], false);
          return TypeUsage.CreateBinaryTypeUsage(this.StoreTypeNameToStorePrimitiveType["binary"], false, length);
        case PrimitiveTypeKind.Boolean:
          return TypeUsage.CreateDefaultTypeUsage(this.StoreTypeNameToStorePrimitiveType["boolean"]);
        case PrimitiveTypeKind.SByte:
          // Signed bytes go to int rather than byte. Int16, Int32 and Int64 also all map to int,
          // so the original kind cannot be recovered from the store name.
          return TypeUsage.CreateDefaultTypeUsage(this.StoreTypeNameToStorePrimitiveType["int"]);
        case PrimitiveTypeKind.Byte:
          return TypeUsage.CreateDefaultTypeUsage(this.StoreTypeNameToStorePrimitiveType["byte"]);
        case PrimitiveTypeKind.DateTime:
          return TypeUsage.CreateDateTimeTypeUsage(this.StoreTypeNameToStorePrimitiveType["datetime"], null);
        case PrimitiveTypeKind.DateTimeOffset:
          // DateTimeOffset also becomes datetime, but through a default usage rather than
          // CreateDateTimeTypeUsage.
          return TypeUsage.CreateDefaultTypeUsage(this.StoreTypeNameToStorePrimitiveType["datetime"]);
        case PrimitiveTypeKind.Double:
          return TypeUsage.CreateDefaultTypeUsage(this.StoreTypeNameToStorePrimitiveType["double"]);
        case PrimitiveTypeKind.Single:
          return TypeUsage.CreateDefaultTypeUsage(this.StoreTypeNameToStorePrimitiveType["double"]);
        case PrimitiveTypeKind.Int16:
        case PrimitiveTypeKind.Int32:
        case PrimitiveTypeKind.Int64:
          return TypeUsage.CreateDefaultTypeUsage(this.StoreTypeNameToStorePrimitiveType["int"]);
        case PrimitiveTypeKind.String:
          Facet facet2 = facets[FacetNames.MaxLength];
          // Same 8000 threshold as binary; both string usages are built as Unicode and not fixed
          // length.
          bool isUnsizedString = facet2.IsUnbounded || facet2.Value == null || (int) facet2.Value > 8000;
          int length1 = isUnsizedString ? int.MaxValue : (int) facet2.Value;
          if (isUnsizedString)
            return TypeUsage.CreateStringTypeUsage(this.StoreTypeNameToStorePrimitiveType["string"], true, false);
          return TypeUsage.CreateStringTypeUsage(this.StoreTypeNameToStorePrimitiveType["string"], true, false, length1);
        default:
          // Kinds with no case, such as Decimal, Guid or Time, end here.
          throw ProviderServicesBase.CreateNoStoreTypeException(edmType, primitiveTypeKind);
      }
    }

    public override string NamespaceName
    {
      get
      {
        return SalesforceProviderServices.StoreNamespace;
      }
    }

    protected override char EscapeCharacter
    {
      get
      {
        return '\\';
      }
    }

    /// <summary>
    /// Indexes do not follow the case order: binary is 0, string 1, boolean through double 2 to 5,
    /// and time through datetime 6 to 8. Matching is case-sensitive, so "String" throws
    /// InvalidOperationException.
    /// </summary>
    internal override int GetStoreTypeIndex(string storeTypeName)
    {
      switch (storeTypeName)
      {
        case "binary":
          return 0;
        case "boolean":
          return 2;
        case "byte":
          return 3;
        case "int":
          return 4;
        case "double":
          return 5;
        case "string":
          return 1;
        case "time":
          return 6;
        case "date":
          return 7;
        case "datetime":
          return 8;
        default:
          throw new InvalidOperationException(string.Format("Unexpected store type '{0}'.", storeTypeName));
      }
    }
  }
}
