/*
 * String constants naming EDMX XML elements and attributes, kept in one place so that readers and
 * writers use identical text. EdmElementNames lists element names from the conceptual, storage and
 * mapping sections. StorageAttributeNames lists attribute names, and FunctionAttributeNames groups
 * four further attribute names. XML names compare case-sensitively, so each value must match the
 * document text exactly. Several words, such as Association, EntitySet and Schema, appear as both
 * an element name and an attribute name with the same text.
 */
namespace EntityDeveloper.EntityFramework.Serialization
{

  /// <summary>
  /// The same element name, such as EntityType or EntitySet, can occur in more than one model
  /// section, so a caller must know which section it is reading to interpret the element.
  /// </summary>
  static class EdmElementNames
  {
    public const string Association = "Association";
    public const string AssociationSet = "AssociationSet";
    public const string AssociationSetMapping = "AssociationSetMapping";
    public const string AssociationEnd = "AssociationEnd";
    /// <summary>
    /// Condition sits inside mapping fragments and restricts which rows map, using the Value or
    /// IsNull attribute listed in StorageAttributeNames.
    /// </summary>
    public const string Condition = "Condition";
    public const string CommandText = "CommandText";
    public const string CollectionType = "CollectionType";
    public const string ComplexProperty = "ComplexProperty";
    public const string ComplexType = "ComplexType";
    public const string EnumType = "EnumType";
    /// <summary>
    /// DefiningQuery holds SQL for a storage entity set, QueryView holds Entity SQL in the mapping,
    /// and CommandText holds the inline SQL of a storage function.
    /// </summary>
    public const string DefiningQuery = "DefiningQuery";
    public const string DeleteFunction = "DeleteFunction";
    public const string Dependent = "Dependent";
    public const string EntityContainer = "EntityContainer";
    public const string End = "End";
    public const string EndProperty = "EndProperty";
    public const string EntityContainerMapping = "EntityContainerMapping";
    public const string EntitySet = "EntitySet";
    public const string EntitySetMapping = "EntitySetMapping";
    public const string EntityType = "EntityType";
    public const string EntityTypeMapping = "EntityTypeMapping";
    public const string Function = "Function";
    public const string FunctionImport = "FunctionImport";
    public const string FunctionImportMapping = "FunctionImportMapping";
    public const string ResultMapping = "ResultMapping";
    public const string ComplexTypeMapping = "ComplexTypeMapping";
    /// <summary>
    /// InsertFunction, UpdateFunction and DeleteFunction are children of
    /// ModificationFunctionMapping; they bind entity changes to stored procedures.
    /// </summary>
    public const string InsertFunction = "InsertFunction";
    /// <summary>
    /// Key contains one PropertyRef per key property. ReferentialConstraint contains Principal and
    /// Dependent, and each of these also lists PropertyRef elements.
    /// </summary>
    public const string Key = "Key";
    public const string Mapping = "Mapping";
    public const string MappingFragment = "MappingFragment";
    public const string ModificationFunctionMapping = "ModificationFunctionMapping";
    public const string Member = "Member";
    public const string NavigationProperty = "NavigationProperty";
    public const string OnDelete = "OnDelete";
    public const string Parameter = "Parameter";
    public const string Principal = "Principal";
    public const string Property = "Property";
    public const string PropertyRef = "PropertyRef";
    public const string QueryView = "QueryView";
    public const string ResultBinding = "ResultBinding";
    public const string ReferentialConstraint = "ReferentialConstraint";
    public const string ReturnType = "ReturnType";
    public const string RowType = "RowType";
    public const string ScalarProperty = "ScalarProperty";
    public const string Schema = "Schema";
    public const string DefiningExpression = "DefiningExpression";
    public const string UpdateFunction = "UpdateFunction";
  }

  /// <summary>
  /// Covers attributes from every model section, not only storage. For example, CdmEntityContainer
  /// and StorageEntityContainer are mapping attributes, and ConcurrencyMode is a conceptual one.
  /// </summary>
  static class StorageAttributeNames
  {
    public const string Abstract = "Abstract";
    public const string Action = "Action";
    public const string Aggregate = "Aggregate";
    public const string Alias = "Alias";
    public const string Association = "Association";
    public const string AssociationSet = "AssociationSet";
    public const string BaseType = "BaseType";
    public const string BuiltIn = "BuiltIn";
    public const string CdmEntityContainer = "CdmEntityContainer";
    public const string Collation = "Collation";
    public const string ColumnName = "ColumnName";
    public const string ConcurrencyMode = "ConcurrencyMode";
    public const string DefaultValue = "DefaultValue";
    public const string DisplayType = "DisplayType";
    public const string EntitySet = "EntitySet";
    public const string EntityType = "EntityType";
    public const string FixedLength = "FixedLength";
    public const string From = "From";
    public const string FromRole = "FromRole";
    public const string FunctionImportName = "FunctionImportName";
    public const string FunctionName = "FunctionName";
    public const string IsComposable = "IsComposable";
    public const string IsNull = "IsNull";
    public const string IsFlags = "IsFlags";
    public const string UnderlyingType = "UnderlyingType";
    public const string LazyLoadingEnabled = "LazyLoadingEnabled";
    public const string MaxLength = "MaxLength";
    public const string Multiplicity = "Multiplicity";
    public const string Mode = "Mode";
    public const string Name = "Name";
    public const string Namespace = "Namespace";
    public const string NiladicFunction = "NiladicFunction";
    public const string Nullable = "Nullable";
    public const string ParameterName = "ParameterName";
    public const string ParameterTypeSemantics = "ParameterTypeSemantics";
    public const string Precision = "Precision";
    public const string Provider = "Provider";
    /// <summary>
    /// Provider and ProviderManifestToken are attributes of the storage Schema element; they select
    /// the database provider and its manifest.
    /// </summary>
    public const string ProviderManifestToken = "ProviderManifestToken";
    public const string Relationship = "Relationship";
    public const string ReturnType = "ReturnType";
    public const string Role = "Role";
    public const string RowsAffectedParameter = "RowsAffectedParameter";
    public const string Scale = "Scale";
    public const string Schema = "Schema";
    public const string Space = "Space";
    public const string StorageEntityContainer = "StorageEntityContainer";
    public const string StoreEntitySet = "StoreEntitySet";
    public const string StoreFunctionName = "StoreFunctionName";
    /// <summary>
    /// Its values are None, Identity or Computed, matching the member names of the
    /// StoreGeneratedPattern enum.
    /// </summary>
    public const string StoreGeneratedPattern = "StoreGeneratedPattern";
    public const string Table = "Table";
    public const string To = "To";
    public const string ToRole = "ToRole";
    public const string Type = "Type";
    public const string TypeName = "TypeName";
    public const string Unicode = "Unicode";
    public const string UseStrongSpatialTypes = "UseStrongSpatialTypes";
    public const string Value = "Value";
    public const string Version = "Version";

    /// <summary>
    /// These three values are lowercase, unlike the rest. Because XML names compare
    /// case-sensitively, they must not be recased.
    /// </summary>
    public const string Annotation = "annotation";
    public const string Store = "store";

    public const string Devart = "devart";

    public const string HasStream = "HasStream";
  }

  static class FunctionAttributeNames
  {
    public const string IsConcealedFunction = "IsConcealedFunction";
    public const string ResultSetParameterName = "ResultSetParameterName";
    public const string OriginalParameterName = "OriginalParameterName";
    public const string UserDefinedTypeName = "UserDefinedTypeName";
  }

}
