/*
 * Maps between PostgreSQL column types and the storage primitive types of an Entity Framework
 * provider manifest for the Npgsql provider. The manifest type list is built once into a static
 * field: it first tries ConvertProviderManifest and parses the manifest text only when that yields
 * an empty list. ManifestizeDataType picks a manifest type from a column's CLR type, refined by
 * the server type name for dates, times and strings. GetSSDLTypeName goes from a conceptual type
 * to a manifest name. DemanifestizeStorageItem brings the different timestamp and time spellings
 * to one form.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.Core;
using EntityDeveloper.Core.CodeTemplates;
using EntityDeveloper.Core.EntityFramework.Storage;
using EntityDeveloper.Properties;

namespace EntityDeveloper.EntityFramework
{
  public class NpgsqlManifestProvider : EfManifestProvider
  {
    /// <summary>
    /// Shared by every instance of this class and filled on the first read of EdmPrimitiveTypes.
    /// </summary>
    private static List<StoragePrimitiveType> _primitiveTypes;

    #region override properties

    public override string InvariantProviderName
    {
      get { return "Npgsql"; }
    }

    public override string DefaultProviderManifestToken
    {
      get { return ""; }
    }

    public override List<StoragePrimitiveType> EdmPrimitiveTypes
    {
      get {
        if (_primitiveTypes == null) {
          _primitiveTypes = ConvertProviderManifest();

          // An empty result from the conversion makes the code fall back to parsing the manifest,
          // so the list is built by only one of the two paths.
          if (_primitiveTypes.Count == 0)
            _primitiveTypes = ParseProviderManifest();
        }

        return _primitiveTypes;
      }
    }

    protected override string ProviderManifestText
    {
      get { return Resources.PostgreSQLProviderManifest; }
    }

    #endregion

    #region override methods

    /// <summary>
    /// Defaults for String, Binary, Decimal and DateTime are given here; the base class resolves
    /// every other kind.
    /// </summary>
    public override StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
    {
      switch (primitiveTypeKind) {
        case EntityDataType.String:
          return GetEdmPrimitiveType("varchar");
        case EntityDataType.Binary:
          return GetEdmPrimitiveType("bytea");
        case EntityDataType.Decimal:
          return GetEdmPrimitiveType("decimal");
        case EntityDataType.DateTime:
          return GetEdmPrimitiveType("timestamp");
        default:
          return base.GetEdmPrimitiveType(primitiveTypeKind);
      }
    }

    /// <summary>
    /// The CLR type decides the result, and the server name matters only for DateTime, TimeSpan and
    /// string or char columns. Any other CLR type gives null.
    /// </summary>
    public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
    {
      var serverDataType = dbColumn.ServerDataType;
      var dataType = dbColumn.DataType;

      if (dataType == typeof(bool))
        return GetEdmPrimitiveType("bool");

      // PostgreSQL has no one-byte integer in this mapping, so byte and sbyte both widen to int2.
      if (dataType == typeof(byte) || dataType == typeof(sbyte))
        return GetEdmPrimitiveType("int2");

      if (dataType == typeof(byte[]) || dataType == typeof(sbyte[]) || dataType == typeof(short[]) || dataType == typeof(int[]) || dataType == typeof(long[]))
        return GetEdmPrimitiveType("bytea");

      if (dataType == typeof(decimal))
        return GetEdmPrimitiveType("numeric");

      if (dataType == typeof(double))
        return GetEdmPrimitiveType("float8");

      if (dataType == typeof(float))
        return GetEdmPrimitiveType("float4");

      if (dataType == typeof(Guid))
        return GetEdmPrimitiveType("uuid");

      if (dataType == typeof(short) || dataType == typeof(ushort))
        return GetEdmPrimitiveType("int2");

      if (dataType == typeof(int) || dataType == typeof(uint))
        return GetEdmPrimitiveType("int4");
      
      if (dataType == typeof(long) || dataType == typeof(ulong))
        return GetEdmPrimitiveType("int8");

      // Only "date" keeps the date type; any other DateTime column, for example "timestamp without
      // time zone", becomes timestamp.
      if (dataType == typeof(DateTime)) {
        string name = serverDataType.ToLowerInvariant();
          
          if (name == "date")
            return GetEdmPrimitiveType("date");

          return GetEdmPrimitiveType("timestamp");
      }
      
      if (dataType == typeof(DateTimeOffset))
        return GetEdmPrimitiveType("timestamptz");

      if (dataType == typeof(TimeSpan)) {
        string name = serverDataType.ToLowerInvariant();

        // All four time spellings, with or without time zone, map to time; any other TimeSpan
        // column, for example "interval", becomes interval.
        if (name == "time" || name == "time without time zone" || name == "time with time zone" || name == "timetz") 
          return GetEdmPrimitiveType("time");

        return GetEdmPrimitiveType("interval");
      }

      // Unlike the other CLR types, char and string share this switch, so a char column with
      // server name "bpchar" gets bpchar and unknown names, such as "character varying", get
      // varchar.
      if (dataType == typeof(string) || dataType == typeof(char)) {
        string name = serverDataType.ToLowerInvariant();
        
        switch (name) {
          case "bpchar":
            return GetEdmPrimitiveType("bpchar");
          case "xml":
            return GetEdmPrimitiveType("xml");
          case "text":
            return GetEdmPrimitiveType("text");
          default:
            return GetEdmPrimitiveType("varchar");
        }
      } 

      return null;
    }

    /// <summary>
    /// A routine whose return type name is exactly "void" (case-sensitive) gives an empty return
    /// type; every other name goes to the base class.
    /// </summary>
    public override string ManifestizeReturnType(Type dataType, string typeName, int maxLength, int precision, int scale, bool isUnsigned, bool isLong)
    {
      if (typeName == "void")
        return string.Empty;

      return base.ManifestizeReturnType(dataType, typeName, maxLength, precision, scale, isUnsigned, isLong);
    }

    /// <summary>
    /// Matches the name exactly, with no case folding, and changes only serverDataType; names not
    /// listed pass through unchanged.
    /// </summary>
    public override void DemanifestizeStorageItem(ref string serverDataType, ref int precision, ref int scale, ref int maxLength, ref bool isUnsigned, ref string defaultValue)
    {
      switch (serverDataType) {
        case "sbyte":
        case "byte":
          serverDataType = "int2";
          break;

        // Both timestamp spellings come out as "timestamp", and the three time-zone spellings
        // below, including "datetimeoffset", come out as "timestamptz".
        case "timestamp":
        case "timestamp without time zone":
          serverDataType = "timestamp";
          break;

        case "datetimeoffset":
        case "timestamp with time zone":
        case "timestamptz":
          serverDataType = "timestamptz";
          break;

        // A bare "time" is spelled out as "time without time zone".
        case "time":
          serverDataType = "time without time zone";
          break;
      }
    }

    /// <summary>
    /// Sets the facets that do not apply to -1. Any type not listed throws an ArgumentException.
    /// </summary>
    public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
    {
      switch (typeName) {
        case EntityDataType.Binary:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "bytea";

        case EntityDataType.DateTime:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "timestamp";

        case EntityDataType.DateTimeOffset:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "timestamptz";

        case EntityDataType.Time:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "time";

        case EntityDataType.Guid:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "uuid";

        case EntityDataType.Boolean:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "bool";

        case EntityDataType.Byte:
        case EntityDataType.SByte:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "int2";

        // Decimal, Double and Single keep their precision and scale and clear only MaxLength.
        case EntityDataType.Decimal:
          typeInfo.MaxLength = -1;
          return "numeric";

        case EntityDataType.Double:
          typeInfo.MaxLength = -1;
          return "float8";

        case EntityDataType.Single:
          typeInfo.MaxLength = -1;
          return "float4";

        case EntityDataType.Int16:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "int2";

        case EntityDataType.Int32:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "int4";

        case EntityDataType.Int64:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "int8";

        // Every string becomes varchar, whether fixed-length or Unicode, and MaxLength is kept so
        // the length is still carried.
        case EntityDataType.String:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          return "varchar";

        default:
          throw new ArgumentException("typeName");
      }
    }

    /// <summary>
    /// The provider-services type name is the same for every Entity Framework version.
    /// </summary>
    protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
    {
      return "Npgsql.NpgsqlServices";
    }

    #endregion
  }
}
