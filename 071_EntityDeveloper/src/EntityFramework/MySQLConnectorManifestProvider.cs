/*
 * Maps between MySQL column types and the storage primitive types of an Entity Framework provider
 * manifest. ManifestizeDataType reads a column and picks a manifest type from its CLR type,
 * refined by the server type name and the unsigned flag. GetSSDLTypeName goes from a conceptual
 * type to a manifest name, choosing the blob and text sizes from MaxLength.
 * DemanifestizeStorageItem turns manifest-only names such as "bool", "utinyint" and "guid" into
 * real MySQL types. ManifestizeColumn and ManifestizeDefaultValue handle Guid columns and bit and
 * boolean defaults. All name lookups read a manifest type list that is parsed once and kept in a
 * static field.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.Core;
using EntityDeveloper.Core.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Properties;

namespace EntityDeveloper.EntityFramework
{
  public class MySQLConnectorManifestProvider : EfManifestProvider
  {
    /// <summary>
    /// One parsed list per class, shared by every instance; it is filled on the first read of
    /// EdmPrimitiveTypes.
    /// </summary>
    private static List<StoragePrimitiveType> _primitiveTypes;

    #region override properties

    public override string InvariantProviderName
    {
      get { return "MySql.Data.MySqlClient"; }
    }

    public override string DefaultProviderManifestToken
    {
      get { return "MySQL"; }
    }

    public override List<StoragePrimitiveType> EdmPrimitiveTypes
    {
      get
      {
        if (_primitiveTypes == null)
          _primitiveTypes = ParseProviderManifest();

        return _primitiveTypes;
      }
    }

    protected override string ProviderManifestText
    {
      get { return Resources.MySQLConnectorProviderManifest; }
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
          return GetEdmPrimitiveType("blob");
        case EntityDataType.Decimal:
          return GetEdmPrimitiveType("decimal");
        case EntityDataType.DateTime:
          return GetEdmPrimitiveType("datetime");
        default:
          return base.GetEdmPrimitiveType(primitiveTypeKind);
      }
    }

    /// <summary>
    /// Cuts a text type name down to its bare form when it begins with that name, so for example
    /// "mediumtext character set utf8" becomes "mediumtext". Any other name is passed to the base
    /// class unchanged.
    /// </summary>
    public override string ManifestizeReturnType(Type datatype, string typeName, int maxLength, int precision, int scale, bool isUnsigned, bool isLong)
    {
      // IndexOf(...) == 0 means the name starts with "text". "tinytext", "mediumtext" and
      // "longtext" do not start with "text", so the order of these checks does not hide any of
      // them.
      if (typeName.IndexOf("text") == 0)
        typeName = "text";

      else if (typeName.IndexOf("tinytext") == 0)
        typeName = "tinytext";

      else if (typeName.IndexOf("mediumtext") == 0)
        typeName = "mediumtext";

      else if (typeName.IndexOf("longtext") == 0)
        typeName = "longtext";

      return base.ManifestizeReturnType(datatype, typeName, maxLength, precision, scale, isUnsigned, isLong);
    }

    /// <summary>
    /// Branches on the CLR type first and then, inside each branch, on the lowered server type name
    /// or the column's IsUnsigned flag. A CLR type not listed gives null.
    /// </summary>
    public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
    {
      var serverDataType = dbColumn.ServerDataType;
      var dataType = dbColumn.DataType;

      // A bool read from a "bit" column keeps the bit type; any other server name, such as
      // "tinyint", maps to bool.
      if (dataType == typeof(bool)) {
        var name = serverDataType.ToLowerInvariant();
        if (name == "bit")
          return GetEdmPrimitiveType("bit");
        
        return GetEdmPrimitiveType("bool");
      }

      if (dataType == typeof(byte))
        return GetEdmPrimitiveType("utinyint");

      if (dataType == typeof(sbyte))
        return GetEdmPrimitiveType("tinyint");

      // Every byte or integer array goes through the same switch, and a server name not listed
      // falls back to blob.
      if (dataType == typeof(byte[]) || dataType == typeof(sbyte[]) || dataType == typeof(short[]) || dataType == typeof(int[]) || dataType == typeof(long[])) {
        switch (serverDataType.ToLowerInvariant()) {
          case "tinyblob":
            return GetEdmPrimitiveType("tinyblob");

          case "mediumblob":
            return GetEdmPrimitiveType("mediumblob");

          case "longblob":
            return GetEdmPrimitiveType("longblob");

          case "binary":
          case "char byte":
            return GetEdmPrimitiveType("binary");

          case "varbinary":
            return GetEdmPrimitiveType("varbinary");

          default:
            return GetEdmPrimitiveType("blob");
        }
      }

      if (dataType == typeof(char))
        return GetEdmPrimitiveType("char");

      // DateTime and DateTimeOffset share this path: only "date" and "timestamp" keep their own
      // types, and anything else, for example "datetime", becomes datetime.
      if (dataType == typeof(DateTime) || dataType == typeof(DateTimeOffset)) {
        switch (serverDataType.ToLowerInvariant()) {
          case "date":
            return GetEdmPrimitiveType("date");

          case "timestamp":
            return GetEdmPrimitiveType("timestamp");

          default:
            return GetEdmPrimitiveType("datetime");
        }
      }

      if (dataType == typeof(decimal)) {
        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("decimal");

        return GetEdmPrimitiveType("ubigint");
      }

      if (dataType == typeof(float))
        return GetEdmPrimitiveType("float");

      if (dataType == typeof(double))
        return GetEdmPrimitiveType("double");

      if (dataType == typeof(Guid))
        return GetEdmPrimitiveType("guid");

      // A short column whose server type is "year" keeps the year type; any other short column
      // becomes smallint.
      if (dataType == typeof(short)) {
        var name = serverDataType.ToLowerInvariant();
        if (name == "year")
          return GetEdmPrimitiveType("year");
        
        return GetEdmPrimitiveType("smallint");
      }

      if (dataType == typeof(int)) {
        var name = serverDataType.ToLowerInvariant();
        // For mediumint columns the unsigned flag picks between mediumint and umediumint.
        if (name == "mediumint") {
          if (!dbColumn.IsUnsigned)
            return GetEdmPrimitiveType("mediumint");

          return GetEdmPrimitiveType("umediumint");
        }

        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("int");

        return GetEdmPrimitiveType("usmallint");
      }

      if (dataType == typeof(long)) {
        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("bigint");

        return GetEdmPrimitiveType("uint");
      }

      if (dataType == typeof(ushort)) {
        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("usmallint");

        return GetEdmPrimitiveType("int");
      }

      if (dataType == typeof(uint)) {
        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("uint");

        return GetEdmPrimitiveType("bigint");
      }

      if (dataType == typeof(ulong)) {
        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("ubigint");

        return GetEdmPrimitiveType("decimal");
      }

      if (dataType == typeof(TimeSpan))
        return GetEdmPrimitiveType("time");

      // Each listed server name keeps its own manifest type; any other name, for example
      // "varchar", becomes varchar.
      if (dataType == typeof(string)) {
        switch (serverDataType.ToLowerInvariant()) {
          case "char":
            return GetEdmPrimitiveType("char");

          case "nchar":
            return GetEdmPrimitiveType("nchar");

          case "nvarchar":
            return GetEdmPrimitiveType("nvarchar");

          case "text":
            return GetEdmPrimitiveType("text");

          case "tinytext":
            return GetEdmPrimitiveType("tinytext");

          case "mediumtext":
            return GetEdmPrimitiveType("mediumtext");

          case "longtext":
            return GetEdmPrimitiveType("longtext");

          case "set":
            return GetEdmPrimitiveType("set");

          case "enum":
            return GetEdmPrimitiveType("enum");

          default:
            return GetEdmPrimitiveType("varchar");
        }
      }

      return null;
    }

    /// <summary>
    /// A null default is returned as is. Boolean defaults are recognised as one character or as a
    /// bit literal such as b'1', and SByte defaults are always dropped.
    /// </summary>
    public override string ManifestizeDefaultValue(StoragePrimitiveType primitiveType, string defaultValue)
    {
      if (defaultValue == null)
        return defaultValue;

      // The bit literal form needs exactly four characters, the b' prefix and the closing quote.
      // For example "b'1'" passes, and "b'10'" does not and goes to the base class.
      if (primitiveType.EntityDataType == EntityDataType.Boolean && (defaultValue.Length == 1 || (defaultValue.Length == 4 && defaultValue.StartsWith("b'") && defaultValue.EndsWith("'")))) {
        char bit;

        if (defaultValue.Length == 1) {
          bit = defaultValue[0];
        } else {
          // In the b'x' form the bit is the character at index 2; for "b'0'" that is '0'.
          bit = defaultValue[2];
        }

        if (bit == '\0' || bit == '0')
          return bool.FalseString;

        if (bit == '\u0001' || bit == '1')
          return bool.TrueString;

        return base.ManifestizeDefaultValue(primitiveType, defaultValue);
      }

      if (primitiveType.EntityDataType == EntityDataType.SByte) {
        return null;
      }

      return base.ManifestizeDefaultValue(primitiveType, defaultValue);
    }

    /// <summary>
    /// Matches the name exactly, with no case folding, and only rewrites manifest-only names.
    /// "bool" also changes precision and the default, and "guid" also changes the length.
    /// </summary>
    public override void DemanifestizeStorageItem(ref string serverDataType, ref int precision, ref int scale, ref int maxLength, ref bool isUnsigned, ref string defaultValue)
    {
      switch (serverDataType) {
        case "sbyte":
          serverDataType = "tinyint";
          break;

        // A manifest "utinyint" means an unsigned byte column and is written as an unsigned
        // tinyint, while "sbyte" is rewritten to a signed tinyint above.
        case "utinyint":
          serverDataType = "tinyint";
          isUnsigned = true;
          break;

        // Booleans are written as tinyint(1). A default such as "True" or "false" becomes "1" or
        // "0", and a default that bool.TryParse cannot read is left unchanged.
        case "bool":
          serverDataType = "tinyint";
          precision = 1;

          if (!string.IsNullOrEmpty(defaultValue)) {
            bool x;
            if (bool.TryParse(defaultValue, out x))
              defaultValue = (x ? "1" : "0");
          }

          break;

        // A guid is stored as binary(16), the 16 bytes of a Guid; this is the reverse of the
        // "guid" name set by ManifestizeColumn.
        case "guid":
          serverDataType = "binary";
          maxLength = 16;
          break;
      }
    }

    /// <summary>
    /// The storage column must be a StorageColumn, or the cast throws an InvalidCastException. Guid
    /// columns get the manifest name "guid" with all facets cleared instead of the base mapping.
    /// </summary>
    public override void ManifestizeColumn(EntityStorageColumnBase storageColumn, DbColumn dbColumn)
    {
      var column = (StorageColumn)storageColumn;

      if (column.EntityDataType == EntityDataType.Guid) {
        column.DataType = "guid";
        column.MaxLength = -1;
        column.Precision = -1;
        column.Scale = -1;
      } else {
        base.ManifestizeColumn(storageColumn, dbColumn);
      }
    }

    /// <summary>
    /// Sets the facets that do not apply to -1. Decimal, Double and Single keep their precision and
    /// scale, and String keeps MaxLength for char and varchar. Any other type throws an
    /// ArgumentException.
    /// </summary>
    public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
    {
      switch (typeName) {
        case EntityDataType.Binary:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;

          // The blob size is chosen by MaxLength: 200 gives tinyblob, 300 gives blob, 70000 gives
          // mediumblob. In every case MaxLength is reset to -1 because the blob type already fixes
          // the size.
          if (typeInfo.MaxLength > 0) {
            if (typeInfo.MaxLength <= 255) {
              typeInfo.MaxLength = -1;
              return "tinyblob";
            }

            if (typeInfo.MaxLength <= 65535) {
              typeInfo.MaxLength = -1;

              return "blob";
            }

            if (typeInfo.MaxLength <= 16777215) {
              typeInfo.MaxLength = -1;
              return "mediumblob";
            }
          }

          // Reached when MaxLength is 0 or less, or above 16777215, so an unset length gives
          // longblob.
          typeInfo.MaxLength = -1;
          return "longblob";

        case EntityDataType.Boolean:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "bool";

        case EntityDataType.Byte:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "utinyint";

        case EntityDataType.SByte:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "tinyint";

        case EntityDataType.Decimal:
          typeInfo.MaxLength = -1;
          return "decimal";

        case EntityDataType.Double:
          typeInfo.MaxLength = -1;
          return "double";

        case EntityDataType.Guid:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "guid";

        case EntityDataType.Int16:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "smallint";

        case EntityDataType.Int32:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "int";

        case EntityDataType.Int64:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "bigint";

        case EntityDataType.Single:
          typeInfo.MaxLength = -1;
          return "float";

        case EntityDataType.String:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;

          // IsUnicode picks the n-prefixed form. A fixed-length string longer than 255 is not
          // handled here and goes on to the length checks below.
          if (typeInfo.IsFixedLength && typeInfo.MaxLength <= 255)
            return typeInfo.IsUnicode ? "nchar" : "char";

          // A MaxLength of -1 or 0 also passes this test, so an unset length gives varchar or
          // nvarchar and keeps MaxLength.
          if (typeInfo.MaxLength <= 255)
            return typeInfo.IsUnicode ? "nvarchar" : "varchar";
          
          // Lengths from 256 to 65535 give text, and 65536 to 16777215 give mediumtext; the length
          // is then cleared because the type fixes it.
          if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 65535) {
            typeInfo.MaxLength = -1;
            return "text";
          }

          if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 16777215) {
            typeInfo.MaxLength = -1;
            return "mediumtext";
          }

          // Reached only when MaxLength is above 16777215, for example 20000000.
          typeInfo.MaxLength = -1;
          return "longtext";

        case EntityDataType.DateTime:
        case EntityDataType.DateTimeOffset:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "datetime";

        case EntityDataType.Time:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "time";

        // Every geometry subtype maps to the single "geometry" storage type.
        case EntityDataType.Geometry:
        case EntityDataType.GeometryCollection:
        case EntityDataType.GeometryLineString:
        case EntityDataType.GeometryMultiLineString:
        case EntityDataType.GeometryMultiPoint:
        case EntityDataType.GeometryMultiPolygon:
        case EntityDataType.GeometryPoint:
        case EntityDataType.GeometryPolygon:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "geometry";

        default:
          throw new ArgumentException("typeName");
      }
    }

    /// <summary>
    /// The provider-services type name is the same for every Entity Framework version.
    /// </summary>
    protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
    {
      return "MySql.Data.MySqlClient.MySqlProviderServices";
    }

    #endregion
  }
}
