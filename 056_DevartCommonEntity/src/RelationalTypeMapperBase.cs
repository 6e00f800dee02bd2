/*
 * Core of the provider's type mapping. It keeps two dictionaries, one keyed by CLR type and one
 * keyed by store name ignoring case, which the subclass's RegisterMappings fills during
 * construction, and it answers EF Core lookups from them. FindMapping(in
 * RelationalTypeMappingInfo) tries the store name, then its base name, then the CLR type, and
 * FindMapping(IProperty) adds column-type, principal and custom-mapping rules on top. Subclasses
 * supply store-type ids, mapping instances and column-type text, and the stored ProviderVersion
 * supplies the version name.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Devart.Common;
using Devart.Common.Entity.Migrations;

namespace Devart.Common.Entity
{
  internal abstract class RelationalTypeMapperBase : RelationalTypeMappingSource
  {
    // Type mappings. Populated by the derived class.
    protected Dictionary<Type, RelationalTypeMapping> TypeMappingsByClrType;
    /// <summary>
    /// Ignores case, so "INT" and "int" find the same entry; unlike the CLR dictionary, it also
    /// holds the alternate store names.
    /// </summary>
    protected Dictionary<String, RelationalTypeMapping> TypeMappingsByStoreName;

    private ProviderVersion versionInfo;

    protected abstract void RegisterMappings();

    protected abstract ProviderTypeMappingBase CreateMapping(string storeType, Type type, int dbType);

    internal abstract String BuildColumnType(ColumnDefinition column,
        bool useTableIdentityNotation, String columnType);

    /// <summary>
    /// RegisterMappings runs inside this constructor, before any derived constructor body, so
    /// overrides may rely only on state that has been set by this point.
    /// </summary>
    public RelationalTypeMapperBase(TypeMappingSourceDependencies dependencies,
      RelationalTypeMappingSourceDependencies relationalDependencies, ProviderVersion versionInfo)
      : base(dependencies, relationalDependencies)
    {
      ArgumentGuard.NotNull(versionInfo, "storage");

      SetVersionInfo(versionInfo);

      TypeMappingsByClrType = new Dictionary<Type, RelationalTypeMapping>();
      TypeMappingsByStoreName = new Dictionary<string, RelationalTypeMapping>(StringComparer.OrdinalIgnoreCase);
      RegisterMappings();
    }

    /// <summary>
    /// The primary store name is reachable both by CLR type and by name, while each alternate name
    /// gets its own mapping instance reachable only by name. Dictionary.Add throws
    /// ArgumentException on a repeated CLR type or a repeated name, and names are compared ignoring
    /// case.
    /// </summary>
    protected void RegisterMapping(Type type, string storeType, params string[] alternateStoreTypes)
    {
      RelationalTypeMapping mapping = CreateMapping(storeType, type);
      TypeMappingsByClrType.Add(type, mapping);
      TypeMappingsByStoreName.Add(storeType, mapping);

      foreach (string sType in alternateStoreTypes)
      {
        mapping = CreateMapping(sType, type);
        TypeMappingsByStoreName.Add(sType, mapping);
      }
    }

    /// <summary>
    /// Points another CLR type at an existing mapping without creating a new one; the store name
    /// must already be registered, or the indexer throws KeyNotFoundException.
    /// </summary>
    protected void RegisterAlias(Type type, string storeType)
    {
      RelationalTypeMapping mapping = TypeMappingsByStoreName[storeType];
      TypeMappingsByClrType.Add(type, mapping);
    }

    /// <summary>
    /// Two steps: the subclass turns the store name into an integer id, and the mapping is then
    /// built from the name, the type and that id.
    /// </summary>
    private RelationalTypeMapping CreateMapping(string storeType, Type type)
    {
      int dbType = GetStoreTypeId(storeType);
      return CreateMapping(storeType, type, dbType);
    }

    protected virtual IReadOnlyDictionary<Type, RelationalTypeMapping> GetClrTypeMappings()
    {
      return TypeMappingsByClrType;
    }

    protected virtual IReadOnlyDictionary<string, RelationalTypeMapping> GetStoreTypeMappings()
    {
      return TypeMappingsByStoreName;
    }

    protected override RelationalTypeMapping FindMapping(in RelationalTypeMappingInfo mappingInfo)
    {
      RelationalTypeMapping mapping;
      // Lookup order: the full store name such as "string(50)", then its base name "string", then
      // the CLR type. If nothing matches, the result is null.
      if (mappingInfo.StoreTypeName != null && (GetStoreTypeMappings().TryGetValue(mappingInfo.StoreTypeName, out mapping)
          || GetStoreTypeMappings().TryGetValue(mappingInfo.StoreTypeNameBase, out mapping)))
        return mapping;
      if (mappingInfo.ClrType != null && GetClrTypeMappings().TryGetValue(mappingInfo.ClrType, out mapping))
        return mapping;
      return null;
    }

    protected virtual RelationalTypeMapping FindCustomMapping(IProperty property)
    {
      return null;
    }

    protected virtual string GetColumnType(IProperty property)
    {
      return property.GetColumnType();
    }

    public ProviderTypeMappingBase FindPropertyMapping(IProperty property)
    {
      return (ProviderTypeMappingBase)FindMapping(property);
    }

    /// <summary>
    /// Picks a mapping for a property, starting from its configured column type.
    /// </summary>
    public override CoreTypeMapping FindMapping(IProperty property)
    {
      String type = GetColumnType(property);
      if (type == null)
      {
        // With no column type of its own, the property borrows the column type of its first
        // principal property, so a foreign key follows its principal key.
        IProperty principal = property.FindFirstPrincipal();
        if (principal != null)
          type = GetColumnType(principal);
      }

      RelationalTypeMapping principalMapping = null;
      if (type != null)
      {
        principalMapping = FindStoreMapping(type);
      }

      RelationalTypeMapping customMapping = FindCustomMapping(property);
      if (customMapping != null)
      {
        if (principalMapping == null)
          return customMapping;

        string principalType = principalMapping.StoreType.ToLowerInvariant();
        string customType = customMapping.StoreType.ToLowerInvariant();
        // A custom mapping wins only when it refines the store type found: principal "string" and
        // custom "string(50)" return the custom mapping, while equal or unrelated names keep the
        // principal mapping.
        if (principalType != customType && customType.StartsWith(principalType))
          return customMapping;

        return principalMapping;
      }

      // With no custom mapping and no match by store name, the CLR type decides.
      if (principalMapping == null)
        principalMapping = FindClrMapping(property.ClrType);

      return principalMapping;
    }

    public virtual ProviderTypeMappingBase FindStoreMapping(string type)
    {
      // Goes through EF Core's lookup by store name, which ends in the FindMapping override above;
      // the cast relies on every registered mapping deriving from ProviderTypeMappingBase.
      return (ProviderTypeMappingBase)base.FindMapping(type);
    }

    public ProviderTypeMappingBase FindClrMapping(Type clrType)
    {
      return (ProviderTypeMappingBase)base.FindMapping(clrType);
    }

    public ProviderTypeMappingBase FindMatchingMapping(IStoreTypeDescriptor descriptor)
    {
      // Takes the first store-name mapping, in the dictionary's enumeration order, whose kind and
      // id both equal the descriptor's. Because "datetime" and "date" share a kind, their DbType
      // decides between them. If nothing matches, the CLR type for the descriptor's kind decides.
      var result = TypeMappingsByStoreName.Values.Cast<ProviderTypeMappingBase>().Where(c => c.PrimitiveTypeKind == descriptor.PrimitiveTypeKind && c.DatabaseSpecificType == descriptor.DatabaseSpecificType).FirstOrDefault();

      if (result == null)
      {
        Type type = TypeKindConverter.GetTypeByPrimitiveKind(descriptor.PrimitiveTypeKind);
        result = FindClrMapping(type);
      }

      return result;
    }

    /// <summary>
    /// Defaults to false, which keeps BuildSizedColumnType from adding a length; a subclass returns
    /// true for the type names that accept one.
    /// </summary>
    protected virtual bool SupportsLength(string columnType)
    {
      return false;
    }

    /// <summary>
    /// A null column gives an empty string, and a non-empty columnType replaces the column's own
    /// type. A length is appended only when the kind is String or Binary, the type is non-empty and
    /// has no "(", MaxLength is positive and SupportsLength is true. So "varchar" with MaxLength
    /// 100 becomes "varchar(100)", while "varchar(20)", or any type with MaxLength 0, stays as it
    /// is.
    /// </summary>
    protected virtual string BuildSizedColumnType(ColumnDefinition column,
        bool useTableIdentityNotation, string columnType)
    {
      string result = string.Empty;
      if (column == null)
        return result;

      result = column.GetColumnType();
      PrimitiveTypeKind kind = column.GetPrimitiveTypeKind();
      if (!string.IsNullOrEmpty(columnType))
        result = columnType;

      if (kind == PrimitiveTypeKind.Binary || kind == PrimitiveTypeKind.String)
      {
        if (!string.IsNullOrEmpty(result) && !result.Contains("("))
        {
          if (column.GetMaxLength().HasValue)
          {
            int maxLength = column.GetMaxLength().GetValueOrDefault();
            if (maxLength > 0 && SupportsLength(result))
              return result + "(" + maxLength.ToString(CultureInfo.InvariantCulture) + ")";
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Appends the size in invariant digits, so "nvarchar" with size 40 gives "nvarchar(40)", and
    /// the mapping is always built for string.
    /// </summary>
    protected ProviderTypeMappingBase CreateSizedMapping(string storeType, bool unicode, bool fixedLength,
        int? size, int dbType)
    {
      if (size.HasValue)
        storeType = storeType + "(" + size.Value.ToString(CultureInfo.InvariantCulture) + ")";

      return CreateMapping(storeType, typeof(string), dbType);
    }

    /// <summary>
    /// Always builds the mapping for DateTime, using the given store type and id.
    /// </summary>
    protected ProviderTypeMappingBase CreateDateTimeMapping(string storeType, byte? precision, int dbType)
    {
      return CreateMapping(storeType, typeof(DateTime), dbType);
    }

    /// <summary>
    /// Returns 0 unless a subclass overrides it; ProviderTypeMapper overrides it with a table of
    /// DbType values.
    /// </summary>
    internal virtual int GetStoreTypeId(string storeType)
    {
      return 0;
    }

    /// <summary>
    /// Reports PrimitiveTypeKind.Default for every name, and only the id comes from GetStoreTypeId.
    /// </summary>
    internal virtual int GetStoreTypeIdAndKind(String storeType, out PrimitiveTypeKind primitiveType)
    {
      primitiveType = PrimitiveTypeKind.Default;

      return GetStoreTypeId(storeType);
    }

    protected static NotSupportedException CreateUnsupportedTypeException(string typeName)
    {
      return new NotSupportedException(
          string.Format(
              "The underlying provider does not support the type '{0}'.",
              typeName));
    }

    internal ProviderVersion GetVersionInfo()
    {
      return versionInfo;
    }

    private void SetVersionInfo(ProviderVersion value)
    {
      versionInfo = value;
    }

    /// <summary>
    /// Delegates to the stored ProviderVersion, which builds the name on its first call and caches
    /// it.
    /// </summary>
    internal string GetVersionName()
    {
      return GetVersionInfo().GetVersionName();
    }
  }
}
