// Own code: the base of 060's SalesforceProviderServices, an EF v4 provider manifest read from the provider
// manifest this assembly embeds, under the names 060 overrides and calls (GetManifestReader reads the manifest,
// CreateNoStoreTypeException builds the exception of a type without a store type, StoreNamespace is the store namespace).
using System;
using System.Data;
using System.Data.Common;
using System.Data.Metadata.Edm;
using System.Text;
using System.Xml;

namespace Devart.Common.Entity
{
  internal abstract class ProviderServicesBase : DbXmlEnabledProviderManifest
  {
    // The resource SalesforceProviderServices.GetProviderManifest names as well.
    private const string ManifestResource = "Devart.Data.Salesforce.Entity.ProviderManifest.ProviderManifest.xml";

    // The Namespace of the embedded ProviderManifest.xml.
    internal const string StoreNamespace = "Devart.Data.Salesforce";

    protected ProviderServicesBase()
      : base(ProviderServicesBase.GetManifestReader(ManifestResource))
    {
    }

    internal static XmlReader GetManifestReader(string resourceName)
    {
      return XmlReader.Create(typeof(ProviderServicesBase).Assembly.GetManifestResourceStream(resourceName));
    }

    internal static NotSupportedException CreateNoStoreTypeException(TypeUsage edmType, PrimitiveTypeKind primitiveTypeKind)
    {
      return new NotSupportedException(string.Format("There is no store type corresponding to the EDM type '{0}' of primitive type '{1}'.", edmType, primitiveTypeKind));
    }

    internal abstract TypeUsage GetStoreTypeUsage(TypeUsage edmType, PrimitiveTypeKind primitiveTypeKind, string typeName);

    internal abstract int GetStoreTypeIndex(string storeTypeName);

    protected abstract char EscapeCharacter { get; }

    public override TypeUsage GetStoreType(TypeUsage edmType)
    {
      if (edmType == null)
        throw new ArgumentNullException("edmType");
      PrimitiveType primitiveType = edmType.EdmType as PrimitiveType;
      if (primitiveType == null)
        throw new NotSupportedException(string.Format("The underlying provider does not support the type '{0}'.", edmType));
      return GetStoreTypeUsage(edmType, primitiveType.PrimitiveTypeKind, null);
    }

    // LIKE patterns built from StartsWith, EndsWith and Contains escape their wildcards with EscapeCharacter.
    public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
    {
      escapeCharacter = EscapeCharacter;
      return true;
    }

    public override string EscapeLikeArgument(string argument)
    {
      StringBuilder builder = new StringBuilder(argument.Length * 2);
      foreach (char c in argument)
      {
        if (c == '%' || c == '_' || c == EscapeCharacter)
          builder.Append(EscapeCharacter);
        builder.Append(c);
      }
      return builder.ToString();
    }

    // The manifest carries no store schema (no schema files are embedded).
    protected override XmlReader GetDbInformation(string informationType)
    {
      throw new ProviderIncompatibleException(string.Format("The provider does not supply '{0}'.", informationType));
    }
  }

  internal static class FacetReader
  {
    // The MaxLength of a string or binary type, when it is given and bounded.
    internal static bool TryGetMaxLength(TypeUsage type, out int maxLength)
    {
      maxLength = 0;
      PrimitiveType primitiveType = type.EdmType as PrimitiveType;
      if (primitiveType == null || (primitiveType.PrimitiveTypeKind != PrimitiveTypeKind.String && primitiveType.PrimitiveTypeKind != PrimitiveTypeKind.Binary))
        return false;
      Facet facet;
      if (!type.Facets.TryGetValue(FacetNames.MaxLength, false, out facet) || facet.Value == null || facet.IsUnbounded)
        return false;
      maxLength = (int)facet.Value;
      return true;
    }
  }

  internal static class FacetNames
  {
    internal static readonly string MaxLength = "MaxLength";
  }

  // What SalesforceProviderServices.GetProviderManifest is handed (it reads nothing of it).
  internal sealed class ConnectionContext
  {
  }

  // The process-wide provider settings the command-tree translator reads (GetCurrent() the settings, GetInsertNullBehaviour() how null values
  // are inserted: as NULL, since nothing in 060 sets another behaviour).
  internal sealed class ProviderSettings
  {
    private static readonly ProviderSettings settings = new ProviderSettings();

    internal static ProviderSettings GetCurrent()
    {
      return settings;
    }

    internal InsertNullBehaviour GetInsertNullBehaviour()
    {
      return InsertNullBehaviour.InsertNull;
    }
  }
}
