/*
 * Maps CLR types to Salesforce store type names and back. SeedTypeMappings registers the type
 * pairs, CreateTypeMapping builds each mapping as a SalesforceTypeMapping, and FindMapping looks
 * store names up case-insensitively in the shared TypeMappings table. GetStoreTypeCode turns a
 * store type name into a numeric code.
 */
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore;
using Devart.Data.Salesforce;

namespace Devart.Data.Salesforce.Entity
{
  internal class SalesforceTypeMappingSource : ProviderTypeMappingSource
  {
    public SalesforceTypeMappingSource(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies, IRelationalOptionsProvider options)
      : base(dependencies, relationalDependencies, options.GetOptions())
    {
    }

    protected override void SeedTypeMappings()
    {
      this.AddMap(typeof (string), "string", Array.Empty<string>());
      this.AddMap(typeof (int), "int", Array.Empty<string>());
      // Several CLR types share one store type: long, short and sbyte all map to int, and float
      // and decimal map to double.
      this.AddMap(typeof (long), "int");
      this.AddMap(typeof (short), "int");
      this.AddMap(typeof (byte), "byte", Array.Empty<string>());
      this.AddMap(typeof (sbyte), "int");
      this.AddMap(typeof (double), "double", Array.Empty<string>());
      this.AddMap(typeof (float), "double");
      this.AddMap(typeof (Decimal), "double");
      // DateTime is the only entry given the extra names date and time besides datetime.
      this.AddMap(typeof (DateTime), "datetime", "date", "time");
      this.AddMap(typeof (DateTimeOffset), "datetime");
      this.AddMap(typeof (bool), "boolean", Array.Empty<string>());
      this.AddMap(typeof (byte[]), "binary", Array.Empty<string>());
    }

    public override RelationalTypeMapping FindMapping(string storeType)
    {
      ArgumentGuard.ThrowIfNull(storeType, "typeName");
      // An empty name skips the lookup and returns null, as does a name not in the table.
      if (storeType.Length > 0)
      {
        // Lower-casing lets "INT" or "DateTime" find lower-case keys such as "int".
        storeType = storeType.ToLowerInvariant();
        RelationalTypeMapping relationalTypeMapping;
        if (SalesforceTypeMappingSource.TypeMappings.TryGetValue(storeType, out relationalTypeMapping))
          return (PrimitiveTypeMapping) relationalTypeMapping;
      }
      return (RelationalTypeMapping) null;
    }

    /// <summary>
    /// The column type comes straight from the property's configured column type.
    /// </summary>
    protected override string GetColumnTypeName(IProperty property) => property.GetColumnType();

    internal override string GetStoreTypeName(
      Devart.Common.Entity.Migrations.MigrationColumnDefinition column,
      bool fixedLength,
      string storeType)
    {
      return this.ColumnTypeToStoreType(column, fixedLength, storeType);
    }

    protected override PrimitiveTypeMapping CreateTypeMapping(
      string storeType,
      Type type,
      int size)
    {
      return (PrimitiveTypeMapping) new SalesforceTypeMapping(storeType, type, size);
    }

    /// <summary>
    /// The cast expects every mapping from this source to be a SalesforceTypeMapping, which is what
    /// CreateTypeMapping produces.
    /// </summary>
    public SalesforceTypeMapping FindPropertyMapping(IProperty property)
    {
      return (SalesforceTypeMapping) this.GetPropertyMapping(property);
    }

    public SalesforceTypeMapping MapStoreType(ITypeMapping mapping)
    {
      return (SalesforceTypeMapping) base.FindTypeMapping(mapping);
    }

    /// <summary>
    /// The match is exact and case-sensitive, unlike FindMapping, so "INT" throws; any name outside
    /// the nine listed throws InvalidOperationException.
    /// </summary>
    internal override int GetStoreTypeCode(string storeType)
    {
      switch (storeType)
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
          throw new InvalidOperationException(string.Format("Unexpected store type '{0}'.", storeType));
      }
    }
  }
}
