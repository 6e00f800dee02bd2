using System.Diagnostics.Contracts;

namespace EntityDeveloper.EntityFrameworkCore
{
  /// <summary>
  /// Specifies the types supported by EntityFrameworkCore
  /// </summary>
  public enum EntityDataType
  {
    /// <summary>
    /// The value is a 1-byte signed integer
    /// </summary>
    SByte,
    /// <summary>
    /// The value is a 2-byte signed integer.
    /// </summary>
    Int16,
    /// <summary>
    /// The value is a 4-byte signed integer.
    /// </summary>
    Int32,
    /// <summary>
    /// The value is a 8-byte signed integer.
    /// </summary>
    Int64,
    /// <summary>
    /// The value is a 1-byte unsigned integer
    /// </summary>
    Byte,
    /// <summary>
    /// The value is a Boolean.
    /// </summary>
    Boolean,
    /// <summary>
    /// The value is a decimal value.
    /// </summary>
    Decimal,
    /// <summary>
    /// The value is a double-precision floating-point number.
    /// </summary>
    Double,
    /// <summary>
    /// The value is a single-precision floating-point number.
    /// </summary>
    Single,
    /// <summary>
    /// A variable-length ASCII string.
    /// </summary>
    AnsiString,
    /// <summary>
    /// A variable-length Unicode string.
    /// </summary>
    String,
    /// <summary>
    /// A fixed-length ASCII string.
    /// </summary>
    AnsiStringFixedLength,
    /// <summary>
    /// A fixed-length Unicode string.
    /// </summary>
    StringFixedLength,
    /// <summary>
    /// A LOB data type.
    /// </summary>
    Clob,
    /// <summary>
    /// A fixed-length binary data type.
    /// </summary>
    Binary,
    /// <summary>
    /// A variable-length binary data type.
    /// </summary>
    VarBinary,
    /// <summary>
    /// 	A binary data type representing LOB.
    /// </summary>
    Blob,
    /// <summary>
    /// A time of day (hours, minutes, and seconds), including fractional seconds up to a precision of 100 nanoseconds. Mapped to the CLR type, TimeSpan.
    /// </summary>
    Time,
    /// <summary>
    /// A date (month, day, and year) combined with a time (hours, minutes, seconds, and fractional seconds). Mapped to the CLR type, DateTime.
    /// </summary>
    DateTime,
    /// <summary>
    /// A data type with an offset from Coordinated Universal Time (UTC) from -14 through +14. Mapped to the CLR type, DateTimeOffset.
    /// </summary>
    DateTimeOffset,
    /// <summary>
    /// A combination of date and time fields. Mapped to the CLR type, DateTime.
    /// </summary>
    Date,
    /// <summary>
    /// A monetary value.
    /// </summary>
    Currency,
    /// <summary>
    /// A GUID.
    /// </summary>
    Guid,
    /// <summary>
    /// An undetermined type.
    /// </summary>
    None,
    /// <summary>
    /// Object type.
    /// </summary>
    Object,
    /// <summary>
    /// Geography type.
    /// </summary>
    Geography,
    /// <summary>
    /// GeographyCollection type.
    /// </summary>
    GeographyCollection,
    /// <summary>
    /// GeographyLineString type.
    /// </summary>
    GeographyLineString,    /// <summary>
    /// GeographyPoint type.
    /// </summary>
    GeographyPoint,    /// <summary>
    /// GeographyPolygon type.
    /// </summary>
    GeographyPolygon,
    /// <summary>
    /// GeographyMultiLineString type.
    /// </summary>
    GeographyMultiLineString,
    /// <summary>
    /// GeographyMultiPoint type.
    /// </summary>
    GeographyMultiPoint,
    /// <summary>
    /// GeographyMultiPolygon type.
    /// </summary>
    GeographyMultiPolygon,
    /// <summary>
    /// Geometry type.
    /// </summary>
    Geometry,
    /// <summary>
    /// GeometryCollection type.
    /// </summary>
    GeometryCollection,    /// <summary>
    /// GeometryLineString type.
    /// </summary>
    GeometryLineString,

    /// <summary>
    /// GeometryPoint type.
    /// </summary>
    GeometryPoint,    /// <summary>
    /// GeometryPolygon type.
    /// </summary>
    GeometryPolygon,
    /// <summary>
    /// GeometryMultiLineString type.
    /// </summary>
    GeometryMultiLineString,
    /// <summary>
    /// GeometryMultiPoint type.
    /// </summary>
    GeometryMultiPoint,
    /// <summary>
    /// GeometryMultiPolygon type.
    /// </summary>
    GeometryMultiPolygon,
    /// <summary>
    /// System.Uri type.
    /// </summary>
    Uri,
    /// <summary>
    /// Microsoft.EntityFrameworkCore.HierarchyId type.
    /// </summary>
    HierarchyId,
    /// <summary>
    /// System.Net.IPAddress type.
    /// </summary>
    IPAddress,
    /// <summary>
    /// System.Net.NetworkInformation.PhysicalAddress type.
    /// </summary>
    PhysicalAddress,
    /// <summary>
    /// System.Text.Json.JsonDocument type.
    /// </summary>
    JsonDocument,
    /// <summary>
    /// System.Text.Json.JsonElement type.
    /// </summary>
    JsonElement,

    /// <summary>
    /// Newtonsoft.Json.Linq.JObject type.
    /// </summary>
    JObject,
    /// <summary>
    /// Newtonsoft.Json.Linq.JToken type.
    /// </summary>
    JToken,
    DateOnly,
    TimeOnly,
  }

  /// <summary>
  /// Provides <see cref="EntityDataType"/> extensions.
  /// </summary>
  public static class EntityDataTypeExtensions
  {
    /// <summary>
    /// True for the ANSI and Unicode string types, fixed or variable length, and for Clob.
    /// </summary>
    public static bool IsString(this EntityDataType value)
    {
      return value == EntityDataType.AnsiString
        || value == EntityDataType.String
        || value == EntityDataType.AnsiStringFixedLength
        || value == EntityDataType.StringFixedLength
        || value == EntityDataType.Clob;
    }

    /// <summary>
    /// True for fixed binary, variable binary and Blob.
    /// </summary>
    public static bool IsBinary(this EntityDataType value)
    {
      return value == EntityDataType.Binary || value == EntityDataType.VarBinary || value == EntityDataType.Blob;
    }

    /// <summary>
    /// True for the integer and fractional members only. Currency is not included.
    /// </summary>
    public static bool IsNumeric(this EntityDataType value)
    {
      return value == EntityDataType.Int64
        || value == EntityDataType.Int32
        || value == EntityDataType.Int16
        || value == EntityDataType.SByte
        || value == EntityDataType.Byte
        || value == EntityDataType.Decimal
        || value == EntityDataType.Double
        || value == EntityDataType.Single;
    }
    /// <summary>
    /// A subset of IsNumeric: Decimal, Double and Single.
    /// </summary>
    public static bool IsFractional(this EntityDataType value)
    {
      return value == EntityDataType.Decimal
        || value == EntityDataType.Double
        || value == EntityDataType.Single;
    }

    /// <summary>
    /// Decides membership of the "Spatial Types" folder. A new Geography or Geometry member must be
    /// listed here, or the picker shows it under primitive types.
    /// </summary>
    public static bool IsSpatial(this EntityDataType value)
    {
      return value == EntityDataType.Geography
        || value == EntityDataType.GeographyCollection
        || value == EntityDataType.GeographyLineString
        || value == EntityDataType.GeographyPoint
        || value == EntityDataType.GeographyPolygon
        || value == EntityDataType.GeographyMultiLineString
        || value == EntityDataType.GeographyMultiPoint
        || value == EntityDataType.GeographyMultiPolygon
        || value == EntityDataType.Geometry
        || value == EntityDataType.GeometryCollection
        || value == EntityDataType.GeometryLineString
        || value == EntityDataType.GeometryPoint
        || value == EntityDataType.GeometryPolygon
        || value == EntityDataType.GeometryMultiLineString
        || value == EntityDataType.GeometryMultiPoint
        || value == EntityDataType.GeometryMultiPolygon;
    }

    /// <summary>
    /// Decides membership of the "Other Types" folder. A member that is neither spatial nor other
    /// counts as primitive in the type picker, so new special types must be added here or in a JSON
    /// group.
    /// </summary>
    public static bool IsOther(this EntityDataType value)
    {
      switch (value)
      {
        case EntityDataType.Object:
        case EntityDataType.Uri:
        case EntityDataType.HierarchyId:
        case EntityDataType.IPAddress:
        case EntityDataType.PhysicalAddress:
          return true;
      }
      return IsMicrosoftJson(value)
        || IsNewtonsoftJson(value);
    }

    /// <summary>
    /// The System.Text.Json members.
    /// </summary>
    public static bool IsMicrosoftJson(this EntityDataType value)
    {
      return value == EntityDataType.JsonDocument
        || value == EntityDataType.JsonElement;
    }
    /// <summary>
    /// The Newtonsoft.Json members.
    /// </summary>
    public static bool IsNewtonsoftJson(this EntityDataType value)
    {
      return value == EntityDataType.JObject
        || value == EntityDataType.JToken;
    }
  }
}
