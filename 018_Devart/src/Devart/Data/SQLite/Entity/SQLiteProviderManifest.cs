/*
 * Maps between CLR types and SQLite store type names for Entity Framework Core. InitMappings
 * registers each CLR type with its store names. Lookups by name, by property or by type usage all
 * resolve to SQLiteTypeMapping instances built through CreateTypeMapping. Strings and decimals are
 * built per property instead of taken from the fixed table, so column length, key membership and
 * declared precision shape the result. Separate hooks turn a store type into the name written in
 * column definitions and into the server data type name. GetDatabaseSpecificType gives each store
 * name the numeric code the mappings carry.
 */
namespace Devart.Data.SQLite.Entity
{
  using System;
  using System.Linq;

  using Devart.Common.Entity;

  using Microsoft.EntityFrameworkCore;
  using Microsoft.EntityFrameworkCore.Storage;
  using Microsoft.EntityFrameworkCore.Metadata;

  internal class SQLiteProviderManifest : BaseProviderManifest
  {
    /// <summary>
    /// Only the Storage part of the options is passed to the base; the typed Storage property below
    /// casts it back to SQLiteStorage.
    /// </summary>
    public SQLiteProviderManifest(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies, IEntityOptions options)
      : base(dependencies, relationalDependencies, options.Storage)
    {
    }

    /// <summary>
    /// Each CLR type is listed with one or more store names. Every name listed here has a case in
    /// GetDatabaseSpecificType, which throws for any name it does not list.
    /// </summary>
    protected override void InitMappings()
    {
      Map(typeof(string), "Text",
        "NVarChar", "Char", "VarChar", "NChar", "NText", "Clob", "TinyText",
        "VarCharBinary", "VarNChar", "LongText", "MediumText");
      Map(typeof(int), "Int32");
      Map(typeof(long), "BigInt");
      Map(typeof(short), "SmallInt");
      Map(typeof(byte), "TinyInt");
      Map(typeof(sbyte), "UTinyInt");
      Map(typeof(decimal), "Decimal", "BigDecimal", "Numeric", "Real");
      Map(typeof(double), "Double");
      Map(typeof(float), "Float");
      Map(typeof(DateTime), "Date", "DateTime", "TimeStamp");
      Map(typeof(DateTimeOffset), "TimeStampOffset");
      Map(typeof(TimeSpan), "TimeSpan");
      Map(typeof(Guid), "UniqueIdentifier");
      Map(typeof(bool), "Boolean");
      Map(typeof(byte[]), "Binary",
        "VarBinary", "VarBinaryBlob", "VarRaw", "VarRawBlob", "Blob");
    }

    /// <summary>
    /// Resolves a store type name to a mapping. The name is lowercased and normalized before the
    /// dictionary lookup. An empty name skips the lookup and falls back to the Text mapping.
    /// </summary>
    public override PrimitiveTypeMapping FindMapping(string typeName)
    {
      Check.NotNull(typeName, "typeName");

      if (typeName.Length > 0)
      {
        typeName = typeName.ToLowerInvariant();
        typeName = GetNormalizedTypeName(typeName);

        RelationalTypeMapping mapping;
        if (simpleNameMappings.TryGetValue(typeName, out mapping))
        {
          return (PrimitiveTypeMapping)mapping;
        }
        // An unmatched name containing "[" gets the BigInt mapping unless it ends with "(max)".
        // Any other unmatched name falls through to Text.
        if (typeName.Contains("[") && !typeName.EndsWith("(max)"))
        {
          return (PrimitiveTypeMapping)simpleNameMappings["BigInt"];
        }
      }

      return (PrimitiveTypeMapping)simpleNameMappings["Text"];
    }

    /// <summary>
    /// Reads the column type from the property's SQLite() metadata accessor.
    /// </summary>
    protected override string GetColumnType(IProperty property)
    {
      return property.SQLite().ColumnType;
    }

    /// <summary>
    /// Only string and decimal (nullable or not) properties get per-property mappings; every other
    /// CLR type goes to the base lookup.
    /// </summary>
    protected override RelationalTypeMapping FindCustomMapping(IProperty property, Type clrType, string storeType)
    {
      if (clrType == typeof(string))
      {
        return CreateStringMapping(property, storeType);
      }

      if (clrType == typeof(decimal) || clrType == typeof(decimal?))
      {
        return CreateDecimalMapping(property, storeType);
      }

      return base.FindCustomMapping(property, clrType, storeType);
    }

    /// <summary>
    /// Rewrites the store type used in column definitions. Any boolean column becomes "Bool", and
    /// an Int32 column whose store type is "Int32" is widened to "BigInt". Anything else passes
    /// through unchanged.
    /// </summary>
    internal override string GetStoreTypeDefinition(Devart.Common.Entity.Migrations.ColumnModel column, bool isBool, string storeType)
    {
      if (isBool)
      {
        return "Bool";
      }

      if (column.Type == Devart.Common.Entity.PrimitiveTypeKind.Int32 && storeType == "Int32")
      {
        return "BigInt";
      }
      return storeType;
    }

    /// <summary>
    /// Every mapping the base creates through this hook is an SQLiteTypeMapping, which the typed
    /// GetMapping and FindMapping overloads below rely on when casting.
    /// </summary>
    protected override PrimitiveTypeMapping CreateTypeMapping(string storeType, Type clrType, int databaseSpecificType)
    {
      return new SQLiteTypeMapping(storeType, clrType, databaseSpecificType);
    }

    /// <summary>
    /// Hides the base method with a typed result; the cast throws InvalidCastException if the base
    /// returns a mapping of another class.
    /// </summary>
    public new SQLiteTypeMapping GetMapping(IProperty property)
    {
      return (SQLiteTypeMapping)base.GetMapping(property);
    }

    public new SQLiteTypeMapping FindMapping(Devart.Common.Entity.IPrimitiveTypeUsage typeUsage)
    {
      return (SQLiteTypeMapping)base.FindMapping(typeUsage);
    }

    /// <summary>
    /// Both integer names collapse to "Int" for the server data type, or to "Bool" when the column
    /// holds a boolean. For example, a base result of "BigInt" with isBool false gives "Int".
    /// </summary>
    protected override string GetServerDataTypeName(Devart.Common.Entity.Migrations.ColumnModel column, bool isBool, string storeType)
    {
      string typeName = base.GetServerDataTypeName(column, isBool, storeType);
      if (typeName == "Int32" || typeName == "BigInt")
      {
        return isBool ? "Bool" : "Int";
      }
      return typeName;
    }

    /// <summary>
    /// Groups store names into shared codes. The match is case-sensitive, so "bigint" does not
    /// match "BigInt" and throws like any unlisted name. The text group's 3 and the numeric group's
    /// 2 are the same codes that CreateStringMapping and CreateDecimalMapping pass.
    /// </summary>
    internal override int GetDatabaseSpecificType(string typeName)
    {
      switch (typeName)
      {
        case "BigInt":
        case "Int64":
          return 1;
        case "Int32":
          return 20;
        case "SmallInt":
        case "TinyInt":
        case "UTinyInt":
        case "Boolean":
          return 30;
        case "Float":
        case "Double":
        case "Decimal":
        case "BigDecimal":
        case "Numeric":
        case "Real":
          return 2;
        case "NVarChar":
        case "Char":
        case "VarChar":
        case "NChar":
        case "Text":
        case "VarNChar":
        case "NText":
        case "Clob":
        case "TinyText":
        case "VarCharBinary":
        case "LongText":
        case "MediumText":
          return 3;
        case "Binary":
        case "VarBinary":
        case "Blob":
        case "VarBinaryBlob":
        case "VarRaw":
        case "VarRawBlob":
          return 4;
        case "Date":
        case "TimeStampOffset":
        case "DateTime":
        case "TimeStamp":
          return 10;
        case "TimeSpan":
          return 11;
        case "UniqueIdentifier":
          return 40;
        default:
          throw new InvalidOperationException(string.Format("Database specific type '{0}' is not supported.", typeName));
      }
    }

    /// <summary>
    /// An explicit max length wins. Without one, primary key, foreign key and index columns get 450
    /// and others stay at int.MaxValue. Lengths above 1,000,000 give unbounded Text, so a plain
    /// property with no length becomes Text, while a key without a length becomes NVarChar with
    /// length 450.
    /// </summary>
    private PrimitiveTypeMapping CreateStringMapping(IProperty property, string storeType)
    {
      int maxLength = int.MaxValue;
      var length = property.GetMaxLength();
      if (length.HasValue)
      {
        maxLength = length.Value;
      }
      else
      {
        if (property.IsPrimaryKey() || property.IsForeignKey() || property.IsIndex())
        {
          maxLength = 450;
        }
      }

      if (maxLength > 1000000)
      {
        return CreateStringTypeUsage("Text", true, false, null, 3);
      }
      // Only the exact store type "VarChar" keeps VarChar; any other requested name, including
      // lowercase "varchar", becomes NVarChar.
      if (storeType == "VarChar")
      {
        return CreateStringTypeUsage("VarChar", true, true, maxLength, 3);
      }
      return CreateStringTypeUsage("NVarChar", true, false, maxLength, 3);
    }

    /// <summary>
    /// Store types containing "money" are passed through with no precision or scale. Otherwise the
    /// name is normalized and its precision and scale are extracted, and an empty result becomes
    /// "Decimal".
    /// </summary>
    private PrimitiveTypeMapping CreateDecimalMapping(IProperty property, string storeType)
    {
      bool hasPrecision = false;
      byte precision = 0;
      byte scale = 0;
      if (!String.IsNullOrEmpty(storeType) && storeType.Contains("money"))
      {
        return CreateDecimalTypeUsage(storeType, null, null, 2);
      }

      storeType = GetNormalizedTypeName(storeType, out int? typePrecision, out int? typeScale);

      if (String.IsNullOrEmpty(storeType))
      {
        storeType = "Decimal";
      }
      if (typePrecision.HasValue)
      {
        precision = (byte)typePrecision.Value;
        hasPrecision = true;
      }
      // Scale is taken only alongside a precision. For example, a parsed precision of 10 with no
      // scale yields precision 10 and scale 0.
      if (hasPrecision)
      {
        if (typeScale.HasValue)
        {
          scale = (byte)typeScale.Value;
        }
      }
      if (hasPrecision)
      {
        return CreateDecimalTypeUsage(storeType, precision, scale, 2);
      }
      return CreateDecimalTypeUsage(storeType, null, null, 2);
    }

    /// <summary>
    /// Typed view of the base storage; the cast throws if the options carried a storage of another
    /// class.
    /// </summary>
    public new SQLiteStorage Storage
    {
      get { return (SQLiteStorage)base.Storage; }
    }
  }
}
