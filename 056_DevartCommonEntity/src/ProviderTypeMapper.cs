/*
 * Shared type mapper for the cloud sources. A subclass such as FreshBooksTypeMapper supplies a
 * token, which becomes a TokenProviderVersion, and the lookup of a property's column type. While
 * the base constructor runs, RegisterMappings ties fifteen CLR types to lowercase store names.
 * GetStoreTypeId turns each store name into a DbType, and CreateMapping wraps the pair in a
 * ProviderParameterTypeMapping. Lookups by store name, by property and by descriptor all return
 * these mappings.
 */
using System;
using System.Data;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Devart.Common;
using Devart.Common.Entity.Migrations;

namespace Devart.Common.Entity
{
  internal abstract class ProviderTypeMapper : RelationalTypeMapperBase
  {
    public ProviderTypeMapper(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies, string token)
      : base(dependencies, relationalDependencies, new TokenProviderVersion(token))
    {
    }

    protected override void RegisterMappings()
    {
      // Every store name here must also appear in GetStoreTypeId, which throws for unknown names
      // while the constructor is running. Each CLR type and each store name may be registered only
      // once, because Dictionary.Add throws on duplicates.
      RegisterMapping(typeof(string), "string");
      RegisterMapping(typeof(int), "int");
      RegisterMapping(typeof(long), "long");
      RegisterMapping(typeof(short), "short");
      RegisterMapping(typeof(byte), "byte");
      RegisterMapping(typeof(sbyte), "sbyte");
      RegisterMapping(typeof(double), "double");
      RegisterMapping(typeof(float), "single");
      RegisterMapping(typeof(decimal), "decimal");
      // DateTime gets two store names: lookups by CLR type find the "datetime" mapping, while
      // "date" is reachable only by store name and carries DbType.Date.
      RegisterMapping(typeof(DateTime), "datetime", "date");
      RegisterMapping(typeof(DateTimeOffset), "datetimeoffset");
      RegisterMapping(typeof(TimeSpan), "time");
      RegisterMapping(typeof(Guid), "guid");
      RegisterMapping(typeof(bool), "boolean");
      RegisterMapping(typeof(byte[]), "binary");
    }

    public override ProviderTypeMappingBase FindStoreMapping(string typeName)
    {
      ArgumentGuard.NotNull(typeName, "typeName");

      // A null name throws, while an empty name skips the lookup and returns null.
      if (typeName.Length > 0)
      {
        // The dictionary already ignores case, so "INT" and "int" find the same mapping. A sized
        // name such as "string(50)" is not a key and returns null.
        typeName = typeName.ToLowerInvariant();
        RelationalTypeMapping mapping;
        if (TypeMappingsByStoreName.TryGetValue(typeName, out mapping))
          return (ProviderTypeMappingBase)mapping;
      }

      return null;
    }

    /// <summary>
    /// The base version returns null, so FindMapping(IProperty) falls back to the mapping found by
    /// column type or by CLR type.
    /// </summary>
    protected override RelationalTypeMapping FindCustomMapping(IProperty property)
    {
      return base.FindCustomMapping(property);
    }

    internal override string BuildColumnType(ColumnDefinition column,
        bool useTableIdentityNotation, string columnType)
    {
      // Unless a subclass overrides SupportsLength, no length suffix is added, so the result is
      // the non-empty columnType argument or else the column's own type.
      return BuildSizedColumnType(column, useTableIdentityNotation, columnType);
    }

    protected override ProviderTypeMappingBase CreateMapping(string storeType, Type type, int dbType)
    {
      return new ProviderParameterTypeMapping(storeType, type, dbType);
    }

    public ProviderParameterTypeMapping GetProviderPropertyMapping(IProperty property)
    {
      // Every mapping this class registers is a ProviderParameterTypeMapping, so the cast holds
      // for them, and a null result passes through as null.
      return (ProviderParameterTypeMapping)FindPropertyMapping(property);
    }

    public ProviderParameterTypeMapping FindMatchingProviderMapping(IStoreTypeDescriptor descriptor)
    {
      return (ProviderParameterTypeMapping)FindMatchingMapping(descriptor);
    }

    /// <summary>
    /// Translates a registered store name into its DbType as an int. The switch is case-sensitive,
    /// unlike the store-name dictionary: "single" gives DbType.Single, while "Single" or any
    /// unlisted name throws InvalidOperationException.
    /// </summary>
    internal override int GetStoreTypeId(string storeType)
    {
      int dbType;
      switch (storeType)
      {
        case "string":
          dbType = (int)DbType.String;
          break;
        case "int":
          dbType = (int)DbType.Int32;
          break;
        case "long":
          dbType = (int)DbType.Int64;
          break;
        case "short":
          dbType = (int)DbType.Int16;
          break;
        case "byte":
          dbType = (int)DbType.Byte;
          break;
        case "sbyte":
          dbType = (int)DbType.SByte;
          break;
        case "decimal":
          dbType = (int)DbType.Decimal;
          break;
        case "double":
          dbType = (int)DbType.Double;
          break;
        case "single":
          dbType = (int)DbType.Single;
          break;
        case "time":
          dbType = (int)DbType.Time;
          break;
        case "date":
          dbType = (int)DbType.Date;
          break;
        case "datetime":
          dbType = (int)DbType.DateTime;
          break;
        case "datetimeoffset":
          dbType = (int)DbType.DateTimeOffset;
          break;
        case "guid":
          dbType = (int)DbType.Guid;
          break;
        case "boolean":
          dbType = (int)DbType.Boolean;
          break;
        case "binary":
          dbType = (int)DbType.Binary;
          break;
        default:
          throw new InvalidOperationException(string.Format("Unexpected store type '{0}'.", storeType));
      }

      return dbType;
    }
  }
}
