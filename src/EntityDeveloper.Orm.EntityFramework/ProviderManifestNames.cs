namespace EntityDeveloper
{
  // Element names of an Entity Framework provider manifest (ProviderManifest.xsd), as EfManifestProvider reads them.
  internal static class ProviderManifestTag
  {
    public const string Types = "Types";
    public const string Type = "Type";
    public const string FacetDescriptions = "FacetDescriptions";
    public const string Precision = "Precision";
    public const string Scale = "Scale";
    public const string MaxLength = "MaxLength";
    public const string FixedLength = "FixedLength";
    public const string Unicode = "Unicode";
  }

  // Attribute names of a provider manifest's Type and facet elements.
  internal static class ProviderManifestAttribute
  {
    public const string Name = "Name";
    public const string PrimitiveTypeKind = "PrimitiveTypeKind";
    public const string Minimum = "Minimum";
    public const string Maximum = "Maximum";
    public const string DefaultValue = "DefaultValue";
    public const string Constant = "Constant";
  }
}
