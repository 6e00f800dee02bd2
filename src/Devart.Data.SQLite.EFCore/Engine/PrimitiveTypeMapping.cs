using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Devart.Common.Entity
{
  using ValueConverter = Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter;

  // A type mapping that knows its primitive kind and the provider's own type code.
  internal abstract class PrimitiveTypeMapping : RelationalTypeMapping, IPrimitiveTypeUsage
  {
    protected PrimitiveTypeMapping(string storeType, Type clrType, int databaseSpecificType)
      : base(storeType, clrType, null, false, null)
    {
      // The kind comes from the CLR type here. The other constructor takes it as given, so a clone
      // keeps the kind it was made with.
      PrimitiveTypeKind = TypeHelpers.ToPrimitiveTypeKind(clrType);
      DatabaseSpecificType = databaseSpecificType;
    }

    protected PrimitiveTypeMapping(RelationalTypeMappingParameters parameters, PrimitiveTypeKind primitiveTypeKind, int databaseSpecificType)
      : base(parameters)
    {
      PrimitiveTypeKind = primitiveTypeKind;
      DatabaseSpecificType = databaseSpecificType;
    }

    public PrimitiveTypeKind PrimitiveTypeKind { get; set; }

    public int DatabaseSpecificType { get; set; }

    protected new RelationalTypeMappingParameters Parameters
    {
      get { return base.Parameters; }
    }

    protected override string GenerateNonNullSqlLiteral(object value)
    {
      // Literals are written by the default generator using this mapping's kind, not by a
      // provider-specific generator.
      return DefaultConstantGenerator.Instance.Visit(value, PrimitiveTypeKind, DatabaseSpecificType);
    }

    protected abstract PrimitiveTypeMapping CreateChangedInstance(string storeType, int? size);

    protected abstract PrimitiveTypeMapping CreateChangedInstance(ValueConverter converter);

    public override RelationalTypeMapping Clone(string storeType, int? size)
    {
      return CreateChangedInstance(storeType, size);
    }

    public override CoreTypeMapping Clone(ValueConverter converter)
    {
      return CreateChangedInstance(converter);
    }

    protected override RelationalTypeMapping Clone(RelationalTypeMappingParameters parameters)
    {
      // Only the store type and size reach the new instance.
      return CreateChangedInstance(parameters.StoreType, parameters.Size);
    }
  }

  // The provider's type mapping source: CLR types and store type names mapped to its type mappings.
  internal abstract class BaseProviderManifest : RelationalTypeMappingSource
  {
    private readonly ServerStorage storage;
    private readonly Dictionary<Type, RelationalTypeMapping> clrTypeMappings = new Dictionary<Type, RelationalTypeMapping>();
    protected readonly Dictionary<string, RelationalTypeMapping> simpleNameMappings = new Dictionary<string, RelationalTypeMapping>(StringComparer.OrdinalIgnoreCase);

    protected BaseProviderManifest(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies, ServerStorage storage)
      : base(dependencies, relationalDependencies)
    {
      this.storage = storage;
      // InitMappings runs from this constructor, before any derived constructor body. It must not
      // rely on fields a subclass sets there.
      InitMappings();
    }

    public ServerStorage Storage
    {
      get { return storage; }
    }

    protected abstract void InitMappings();

    protected abstract string GetColumnType(IProperty property);

    protected abstract PrimitiveTypeMapping CreateTypeMapping(string storeType, Type clrType, int databaseSpecificType);

    internal abstract int GetDatabaseSpecificType(string typeName);

    internal virtual string GetStoreTypeDefinition(Migrations.ColumnModel column, bool isBool, string storeType)
    {
      return storeType;
    }

    protected virtual string GetServerDataTypeName(Migrations.ColumnModel column, bool isBool, string storeType)
    {
      return storeType;
    }

    // The first name is the CLR type's default store type; every name is found by FindMapping(string).
    protected void Map(Type clrType, string storeType, params string[] otherNames)
    {
      PrimitiveTypeMapping mapping = CreateTypeMapping(storeType, clrType, GetDatabaseSpecificType(storeType));
      // A later Map of the same CLR type replaces its default mapping.
      clrTypeMappings[clrType] = mapping;
      simpleNameMappings[storeType] = mapping;
      // Extra names keep an earlier entry, so the first Map to claim an alias wins. The main store
      // type name always overwrites.
      foreach (string name in otherNames)
        if (!simpleNameMappings.ContainsKey(name))
          simpleNameMappings[name] = CreateTypeMapping(name, clrType, GetDatabaseSpecificType(name));
    }

    public new virtual PrimitiveTypeMapping FindMapping(string typeName)
    {
      RelationalTypeMapping mapping;
      // The lookup ignores case and strips any size, so "DECIMAL(10,2)" finds "Decimal". An
      // unknown name gives null.
      return simpleNameMappings.TryGetValue(GetNormalizedTypeName(typeName), out mapping) ? (PrimitiveTypeMapping)mapping : null;
    }

    public PrimitiveTypeMapping FindMapping(IPrimitiveTypeUsage typeUsage)
    {
      // If several CLR types share a kind, the dictionary's enumeration order decides which one is
      // returned.
      foreach (RelationalTypeMapping mapping in clrTypeMappings.Values)
        if (((PrimitiveTypeMapping)mapping).PrimitiveTypeKind == typeUsage.PrimitiveTypeKind)
          return (PrimitiveTypeMapping)mapping;
      return null;
    }

    public PrimitiveTypeMapping GetMapping(IProperty property)
    {
      var mapping = (PrimitiveTypeMapping)FindMapping(property);
      if (mapping == null)
        throw new InvalidOperationException("No mapping to a relational type can be found for property '" + property.DeclaringEntityType.DisplayName() + "." + property.Name + "' with the CLR type '" + property.ClrType.Name + "'.");
      return mapping;
    }

    public override CoreTypeMapping FindMapping(IProperty property)
    {
      // With a converter or provider CLR type, the base builds the mapping from the converted
      // type, so custom mappings are skipped.
      if (property.GetValueConverter() == null && property.GetProviderClrType() == null)
      {
        RelationalTypeMapping custom = FindCustomMapping(property, property.ClrType, GetColumnType(property));
        if (custom != null)
          return custom;
      }
      return base.FindMapping(property);
    }

    protected virtual RelationalTypeMapping FindCustomMapping(IProperty property, Type clrType, string storeType)
    {
      return null;
    }

    // The plug-ins' mappings (base) come first, then the provider's own.
    protected override RelationalTypeMapping FindMapping(in RelationalTypeMappingInfo mappingInfo)
    {
      RelationalTypeMapping pluginMapping = base.FindMapping(mappingInfo);
      if (pluginMapping != null)
        return pluginMapping;
      Type clrType = mappingInfo.ClrType;
      string storeTypeName = mappingInfo.StoreTypeName;
      if (storeTypeName != null)
      {
        PrimitiveTypeMapping byName = FindMapping(storeTypeName);
        // A name match is used only when the CLR types agree or no CLR type was asked for.
        // Otherwise the lookup falls through to the CLR type.
        if (byName != null && (clrType == null || byName.ClrType == clrType))
          return mappingInfo.Size != null ? byName.Clone(storeTypeName, mappingInfo.Size) : byName;
      }
      RelationalTypeMapping mapping;
      // Nullable types are unwrapped, so int? finds the int mapping.
      if (clrType != null && clrTypeMappings.TryGetValue(Nullable.GetUnderlyingType(clrType) ?? clrType, out mapping))
      {
        // A length asked of a string or binary type goes into its store type.
        if (mappingInfo.Size != null && (clrType == typeof(string) || clrType == typeof(byte[])))
          return mapping.Clone(mapping.StoreType + "(" + mappingInfo.Size.Value + ")", mappingInfo.Size);
        return mapping;
      }
      return null;
    }

    protected string GetNormalizedTypeName(string typeName)
    {
      int? precision, scale;
      return GetNormalizedTypeName(typeName, out precision, out scale);
    }

    // "Decimal(10, 2)" -> "Decimal" with precision 10 and scale 2.
    protected string GetNormalizedTypeName(string typeName, out int? precision, out int? scale)
    {
      precision = null;
      scale = null;
      // A null or empty name comes back unchanged, with no precision or scale.
      if (string.IsNullOrEmpty(typeName))
        return typeName;
      // "varchar(255)" gives varchar with precision 255. Extra arguments, negative numbers or text
      // after ")" fail the match and return the trimmed name whole.
      Match match = Regex.Match(typeName, @"^\s*([^(]*?)\s*\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\)\s*$");
      if (!match.Success)
        return typeName.Trim();
      // A number too large for int throws OverflowException.
      precision = int.Parse(match.Groups[2].Value);
      if (match.Groups[3].Success)
        scale = int.Parse(match.Groups[3].Value);
      return match.Groups[1].Value;
    }

    protected PrimitiveTypeMapping CreateStringTypeUsage(string storeType, bool unicode, bool isVarChar, int? maxLength, int databaseSpecificType)
    {
      PrimitiveTypeMapping mapping = CreateTypeMapping(storeType, typeof(string), databaseSpecificType);
      if (maxLength.HasValue)
        return (PrimitiveTypeMapping)mapping.Clone(storeType + "(" + maxLength.Value + ")", maxLength);
      return mapping;
    }

    protected PrimitiveTypeMapping CreateDecimalTypeUsage(string storeType, byte? precision, byte? scale, int databaseSpecificType)
    {
      PrimitiveTypeMapping mapping = CreateTypeMapping(storeType, typeof(decimal), databaseSpecificType);
      if (precision.HasValue)
        return (PrimitiveTypeMapping)mapping.Clone(storeType + "(" + precision.Value + "," + (scale ?? 0) + ")", null);
      return mapping;
    }
  }
}

namespace Devart.Common.Entity.Migrations
{
  internal partial class ColumnModel
  {
    public PrimitiveTypeKind Type { get; set; }
  }
}
