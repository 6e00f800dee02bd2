using System;

namespace Devart.Common.Entity
{
  // Argument checks the provider's entry points and services make.
  internal static class Check
  {
    /// <summary>
    /// It returns the value so a check can sit inline in an assignment. For a non-nullable value
    /// type the comparison is never true, so it never throws.
    /// </summary>
    public static T NotNull<T>(T value, string parameterName)
    {
      if (value == null)
        throw new ArgumentNullException(parameterName);
      return value;
    }

    public static T GetNotNullValue<T>(T value, string parameterName)
    {
      return NotNull(value, parameterName);
    }

    /// <summary>
    /// Null passes and only a zero-length string throws. Whitespace such as " " is accepted.
    /// </summary>
    public static string CanBeNullButNotEmpty(string value, string parameterName)
    {
      if (value != null && value.Length == 0)
        throw new ArgumentException("The string argument '" + parameterName + "' cannot be empty.", parameterName);
      return value;
    }

    public static string NotNullOrEmpty(string value, string parameterName)
    {
      return NotEmpty(value, parameterName);
    }

    /// <summary>
    /// Null throws ArgumentNullException before the empty check can throw ArgumentException, so
    /// callers can tell the two cases apart.
    /// </summary>
    public static string NotEmpty(string value, string parameterName)
    {
      NotNull(value, parameterName);
      return CanBeNullButNotEmpty(value, parameterName);
    }
  }

  internal static class ExceptionHelper
  {
    public static Exception UnexpectedPrimitiveTypeKind(PrimitiveTypeKind kind)
    {
      return new InvalidOperationException("Unexpected primitive type kind '" + kind + "'.");
    }
  }

  internal static class TypeHelpers
  {
    public static PrimitiveTypeKind ToPrimitiveTypeKind(Type type)
    {
      // Nullable is unwrapped before the enum test, so a nullable int-based enum still maps to
      // Int32.
      type = Nullable.GetUnderlyingType(type) ?? type;
      if (type.IsEnum)
        type = Enum.GetUnderlyingType(type);
      if (type == typeof(byte[])) return PrimitiveTypeKind.Binary;
      if (type == typeof(bool)) return PrimitiveTypeKind.Boolean;
      if (type == typeof(byte)) return PrimitiveTypeKind.Byte;
      if (type == typeof(DateTime)) return PrimitiveTypeKind.DateTime;
      if (type == typeof(decimal)) return PrimitiveTypeKind.Decimal;
      if (type == typeof(double)) return PrimitiveTypeKind.Double;
      if (type == typeof(Guid)) return PrimitiveTypeKind.Guid;
      if (type == typeof(float)) return PrimitiveTypeKind.Single;
      if (type == typeof(sbyte)) return PrimitiveTypeKind.SByte;
      if (type == typeof(short)) return PrimitiveTypeKind.Int16;
      if (type == typeof(int)) return PrimitiveTypeKind.Int32;
      if (type == typeof(long)) return PrimitiveTypeKind.Int64;
      if (type == typeof(string)) return PrimitiveTypeKind.String;
      if (type == typeof(TimeSpan)) return PrimitiveTypeKind.Time;
      if (type == typeof(DateTimeOffset)) return PrimitiveTypeKind.DateTimeOffset;
      // Types not listed here map to Default, including the unsigned integers and char.
      return PrimitiveTypeKind.Default;
    }

    public static bool IsIntegerType(Type type)
    {
      type = Nullable.GetUnderlyingType(type) ?? type;
      // Unsigned types count here even though ToPrimitiveTypeKind maps them to Default. Enums are
      // not unwrapped, so an enum type returns false.
      return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)
        || type == typeof(uint) || type == typeof(ulong) || type == typeof(ushort) || type == typeof(sbyte);
    }
  }

  internal static class EntityMetadataExtensions
  {
    // A property whose values go through a value converter is stored as the converter's provider type.
    public static bool HasCorrectValueConverter(Microsoft.EntityFrameworkCore.Metadata.IProperty property)
    {
      return Microsoft.EntityFrameworkCore.PropertyExtensions.GetValueConverter(property) != null;
    }
  }

  // Provider-wide settings: the workarounds the configuration classes expose and the SQL text pieces
  // the generators write.
  internal static class EntityConfig
  {
    /// <summary>
    /// These settings are static and shared by every context in the process. Of the flags, only
    /// ForeignKey.Enabled starts true.
    /// </summary>
    public static readonly WorkaroundSettings Workarounds = new WorkaroundSettings();

    public static class CodeFirstOptions
    {
      public static bool DisableIndexQuoting { get; set; }
      public static bool RemoveSchemaFromDefaultConstraintName { get; set; }
      public static bool TruncateLongDefaultNames { get; set; }
    }

    public static class DatabaseScript
    {
      public static class ForeignKey
      {
        public static bool Enabled { get; set; } = true;
      }

      public static class Index
      {
        public static bool UseCurrentSchema { get; set; }
      }
    }

    public static class SqlFormatting
    {
      public const string Equality = " = ";
      public const string Comma = ", ";
    }

    public class WorkaroundSettings
    {
      public bool IgnoreSchemaName { get; set; }
      public bool IgnoreDboSchemaName { get; set; }
      public bool DisableQuoting { get; set; }
      public bool UseInvariantProviderManifestToken { get; set; }
    }
  }
}

namespace Devart.Data.SQLite.Entity.Configuration
{
  // The provider's configuration root; the storage it names overrides the one read from the connection.
  public class SQLiteEntityProviderConfig
  {
    /// <summary>
    /// One instance serves the whole process, so its settings are shared.
    /// </summary>
    private static readonly SQLiteEntityProviderConfig instance = new SQLiteEntityProviderConfig();

    private readonly SQLiteEntityProviderWorkaroundConfig workarounds = new SQLiteEntityProviderWorkaroundConfig();

    public static SQLiteEntityProviderConfig Instance
    {
      get { return instance; }
    }

    public SQLiteEntityProviderWorkaroundConfig Workarounds
    {
      get { return workarounds; }
    }

    public DatabaseScriptConfig DatabaseScript { get; } = new DatabaseScriptConfig();

    // The collation new string columns get.
    public class DatabaseScriptConfig
    {
      public ColumnConfig Column { get; } = new ColumnConfig();

      public class ColumnConfig
      {
        public SQLiteCollation StringColumnCollation { get; set; }
        public string StringColumnCustomCollationName { get; set; }
      }
    }
  }
}
