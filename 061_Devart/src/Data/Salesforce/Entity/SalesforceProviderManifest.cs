/*
 * Maps between the nine Salesforce store type names and Entity Framework EDM primitive types.
 * GetEdmType turns a store TypeUsage into its EDM counterpart and passes a max length on for
 * strings and binaries. BuildStoreType works in the other direction: it picks a store type for
 * each primitive kind and drops any length above 8000. Both methods rely on the base class's
 * name-to-type dictionaries, and GetTypeLength gives each store name a fixed index.
 */
using System;
using Devart.Common.Entity;
using System.Xml;
using System.Data.Entity.Core.Metadata.Edm;
using Devart.Data.Salesforce.Entity.Configuration;

namespace Devart.Data.Salesforce.Entity
{
  internal partial class SalesforceProviderManifest : XmlProviderManifest
  {
    /// <summary>
    /// Returns a fixed ordinal from 0 to 8 for each store type name rather than a size. The match
    /// is exact and case-sensitive, so "String" reaches the default case and throws
    /// InvalidOperationException.
    /// </summary>
    internal override int GetTypeLength(string providerManifestToken)
    {
      switch (providerManifestToken)
      {
        case StoreTypeNames.BinaryType:
          return 0;
        case StoreTypeNames.StringType:
          return 1;
        case StoreTypeNames.BooleanType:
          return 2;
        case StoreTypeNames.ByteType:
          return 3;
        case StoreTypeNames.IntType:
          return 4;
        case StoreTypeNames.DoubleType:
          return 5;
        case StoreTypeNames.TimeType:
          return 6;
        case StoreTypeNames.DateType:
          return 7;
        case StoreTypeNames.DateTimeType:
          return 8;
        default:
          throw new InvalidOperationException(string.Format("Unexpected store type '{0}'.", providerManifestToken));
      }
    }

    /// <summary>
    /// Returns a reader over the embedded manifest resource named below. The reader goes to the
    /// caller, who is responsible for disposing it.
    /// </summary>
    private static XmlReader LoadProviderManifest(SalesforceProvider internalConnection)
    {
      return XmlProviderManifest.OpenManifestResource("Devart.Data.Salesforce.Entity.ProviderManifest.ProviderManifest.xml");
    }

    /// <summary>
    /// Lower-cases the store type's name before the lookup, so "String" and "string" resolve alike.
    /// A name missing from the dictionary throws NotSupportedException before the switch is
    /// reached.
    /// </summary>
    public override TypeUsage GetEdmType(TypeUsage storeType)
    {
      if (storeType == null)
      {
        throw new ArgumentNullException("storeType");
      }
      string identity = storeType.EdmType.Name.ToLowerInvariant();
      if (!base.StoreTypeNameToEdmPrimitiveType.ContainsKey(identity))
      {
        throw new NotSupportedException(string.Format("The underlying provider does not support the type '{0}'.", identity));
      }
      PrimitiveType storeType2 = base.StoreTypeNameToEdmPrimitiveType[identity];
      int maxLength = 0;
      bool isUnicode = true;
      bool fixedLength = false;
      // Fixed-size types take default facets. Only string and binary carry a length, and the three
      // date and time names all map to a DateTime usage with null precision.
      switch (identity)
      {
        case StoreTypeNames.BooleanType:
        case StoreTypeNames.ByteType:
        case StoreTypeNames.IntType:
        case StoreTypeNames.DoubleType:
          return TypeUsage.CreateDefaultTypeUsage(storeType2);
        case StoreTypeNames.StringType:
          // When FacetReader.TryGetMaxLength reports no length, the string usage is built
          // unbounded. Otherwise the length is passed on, so a reported 255 yields a
          // variable-length string of 255.
          bool unboundedFacetValue = !FacetReader.TryGetMaxLength(storeType, out maxLength);
          // Strings are always Unicode and variable-length here, whatever the store facets say.
          isUnicode = true;
          fixedLength = false;
          if (unboundedFacetValue)
          {
            return TypeUsage.CreateStringTypeUsage(storeType2, isUnicode, fixedLength);
          }
          else
          {
            return TypeUsage.CreateStringTypeUsage(storeType2, isUnicode, fixedLength, maxLength);
          }
        case StoreTypeNames.TimeType:
        case StoreTypeNames.DateType:
        case StoreTypeNames.DateTimeType:
          // Time, date and datetime are not distinguished on the EDM side: all three come back as
          // DateTime with no precision.
          return TypeUsage.CreateDateTimeTypeUsage(storeType2, null);
        case StoreTypeNames.BinaryType:
          // Binary follows the same rule as string: no reported length gives an unbounded usage,
          // and a reported length is kept.
          bool unboundedFacetValue2 = !FacetReader.TryGetMaxLength(storeType, out maxLength);
          fixedLength = false;
          if (unboundedFacetValue2)
          {
            return TypeUsage.CreateBinaryTypeUsage(storeType2, fixedLength);
          }
          else
          {
            return TypeUsage.CreateBinaryTypeUsage(storeType2, fixedLength, maxLength);
          }
        // Reached only for a name that is in the dictionary but has no case here, because unknown
        // names were already rejected above.
        default:
          throw new NotSupportedException(string.Format("The underlying provider does not support the type '{0}'.", identity));
      }
    }

    /// <summary>
    /// Picks a store type for an EDM primitive kind and reads length facets from defaultType.
    /// Several kinds share one store type: Int16, Int32, Int64 and SByte become int, and Single
    /// becomes double.
    /// </summary>
    internal override TypeUsage BuildStoreType(TypeUsage defaultType, PrimitiveTypeKind primitiveType, string targetTypeFacetValue)
    {
      ReadOnlyMetadataCollection<Facet> storeFacets = defaultType.Facets;
      switch (primitiveType)
      {
        case PrimitiveTypeKind.Binary:
          Facet maxLengthFacet = storeFacets[FacetNames.MaxLength];
          // A length counts as too big when it is unbounded, unset or over 8000. For example, 8000
          // keeps its length, while 8001 or an unbounded facet produces an unbounded binary usage.
          bool maxLengthTooBig = maxLengthFacet.IsUnbounded || maxLengthFacet.Value == null || (int)maxLengthFacet.Value > 8000;
          int maxLength = !maxLengthTooBig ? (int)maxLengthFacet.Value : int.MaxValue - 1;
          if (maxLengthTooBig)
          {
            return TypeUsage.CreateBinaryTypeUsage(base.StoreTypeNameToStorePrimitiveType[StoreTypeNames.BinaryType], false);
          }
          else
          {
            return TypeUsage.CreateBinaryTypeUsage(base.StoreTypeNameToStorePrimitiveType[StoreTypeNames.BinaryType], false, maxLength);
          }
        case PrimitiveTypeKind.Boolean:
          // These lookups use literal names rather than the StoreTypeNames constants. The strings
          // are currently equal, but a renamed constant would not update them.
          return TypeUsage.CreateDefaultTypeUsage(base.StoreTypeNameToStorePrimitiveType["boolean"]);
        case PrimitiveTypeKind.SByte:
          // SByte has no store type of its own and widens to int rather than byte.
          return TypeUsage.CreateDefaultTypeUsage(base.StoreTypeNameToStorePrimitiveType["int"]);
        case PrimitiveTypeKind.Byte:
          return TypeUsage.CreateDefaultTypeUsage(base.StoreTypeNameToStorePrimitiveType[StoreTypeNames.ByteType]);
        case PrimitiveTypeKind.DateTime:
          return TypeUsage.CreateDateTimeTypeUsage(base.StoreTypeNameToStorePrimitiveType[StoreTypeNames.DateTimeType], null);
        case PrimitiveTypeKind.DateTimeOffset:
          // DateTimeOffset shares the datetime store type but takes default facets, not the
          // null-precision usage built for DateTime.
          return TypeUsage.CreateDefaultTypeUsage(base.StoreTypeNameToStorePrimitiveType[StoreTypeNames.DateTimeType]);
        case PrimitiveTypeKind.Double:
          return TypeUsage.CreateDefaultTypeUsage(base.StoreTypeNameToStorePrimitiveType["double"]);
        case PrimitiveTypeKind.Single:
          // Single widens to double, because no single-precision name exists among the store
          // types.
          return TypeUsage.CreateDefaultTypeUsage(base.StoreTypeNameToStorePrimitiveType["double"]);
        case PrimitiveTypeKind.Int16:
        case PrimitiveTypeKind.Int32:
        case PrimitiveTypeKind.Int64:
          return TypeUsage.CreateDefaultTypeUsage(base.StoreTypeNameToStorePrimitiveType[StoreTypeNames.IntType]);
        case PrimitiveTypeKind.String:
          Facet maxLengthFacet2 = storeFacets[FacetNames.MaxLength];
          // The same 8000 cut-off applies to strings: a MaxLength of 4000 is kept, while 9000 or
          // an unbounded facet gives an unbounded Unicode string.
          bool maxLengthTooBig2 = maxLengthFacet2.IsUnbounded || maxLengthFacet2.Value == null || (int)maxLengthFacet2.Value > 8000;
          int maxLength2 = !maxLengthTooBig2 ? (int)maxLengthFacet2.Value : int.MaxValue;
          if (maxLengthTooBig2)
          {
            return TypeUsage.CreateStringTypeUsage(base.StoreTypeNameToStorePrimitiveType[StoreTypeNames.StringType], true, false);
          }
          else
          {
            return TypeUsage.CreateStringTypeUsage(base.StoreTypeNameToStorePrimitiveType[StoreTypeNames.StringType], true, false, maxLength2);
          }
        // Kinds with no case here, such as Decimal or Guid, get the base class's no-store-type
        // exception.
        default:
          throw XmlProviderManifest.CreateNoStoreTypeException(defaultType, primitiveType);
      }
    }

    /// <summary>
    /// Supplies backslash as this provider's escape character to the base manifest.
    /// </summary>
    protected override char EscapeCharacter
    {
      get { return '\\'; }
    }

    /// <summary>
    /// Returns whatever GetVersionString yields for the object GetStorage returns. Nothing is
    /// cached here, so each call asks again.
    /// </summary>
    public string GetVersion()
    {
      return GetStorage().GetVersionString();
    }
  }
}
