/*
 * Translates between MySQL server column types and the storage primitive types of an Entity
 * Framework provider manifest, building on EfManifestProvider. When reading a database,
 * ManifestizeDataType chooses a manifest type from the column's CLR type and, for byte arrays,
 * dates and strings, from its server type name; ManifestizeColumn, ManifestizeDefaultValue and
 * ManifestizeReturnType adjust columns, defaults and return types. In the other direction,
 * GetSSDLTypeName picks a manifest name from an EntityDataType and its size, and
 * DemanifestizeStorageItem turns manifest-only names such as sbyte, boolean, guid and the spatial
 * names back into real MySQL types. The manifest types are parsed from an embedded resource and
 * cached in a static list shared by every instance.
 */
namespace EntityDeveloper.EntityFramework
{
  using System.Collections.Generic;
  using EntityDeveloper.EntityFramework.Storage;
  using System;

  /// <summary>
  /// Typical EFProvider is a provider that provides ADO.NET provider type name (invariant name) and type for Linq to Entities.
  /// </summary>
  public sealed class MySqlManifestProvider : EfManifestProvider
  {
    /// <summary>
    /// Static cache shared by all instances. It is null until EdmPrimitiveTypes is first read,
    /// which fills it from ParseProviderManifest.
    /// </summary>
    private static List<StoragePrimitiveType> edmPrimitiveTypes;

    public override string InvariantProviderName
    {
      get { return "Devart.Data.MySql"; }
    }

    public override string DefaultProviderManifestToken
    {
      get { return "MySQL"; }
    }

    /// <summary>
    /// A null or empty version yields just the default token. Otherwise ", " and the value from
    /// MySqlServerInfo.GetVersion are appended to "MySQL".
    /// </summary>
    public override string GetProviderManifestTokenByVersion(string version)
    {
      if (string.IsNullOrEmpty(version))
      {
        return DefaultProviderManifestToken;
      }

      return DefaultProviderManifestToken + string.Format(", {0}", MySqlServerInfo.Instance.GetVersion(version));
    }

    public override List<StoragePrimitiveType> EdmPrimitiveTypes
    {
      get
      {
        if (edmPrimitiveTypes == null)
        {
          edmPrimitiveTypes = ParseProviderManifest();
        }

        return edmPrimitiveTypes;
      }
    }

    protected override string ProviderManifestText
    {
      // The manifest text comes from the compiled project resources, not from a file on disk.
      get { return EntityDeveloper.Properties.Resources.MySQLProviderManifest; }
    }

    public override StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
    {
      // Only these four kinds get MySQL-specific names; every other kind is resolved by the base
      // class.
      switch (primitiveTypeKind)
      {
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

    public override string ManifestizeReturnType(Type datatype, string typeName, int maxLength, int precision, int scale, bool isUnsigned, bool isLong)
    {

      // IndexOf(...) == 0 is a prefix test, so a name such as "longtext character set utf8" is cut
      // down to "longtext". "tinytext" does not start with "text", so testing "text" first cannot
      // swallow the longer names. Names matching no prefix pass through unchanged.
      if (typeName.IndexOf("text") == 0)
      {
        typeName = "text";
      }
      else if (typeName.IndexOf("tinytext") == 0)
      {
        typeName = "tinytext";
      }
      else if (typeName.IndexOf("mediumtext") == 0)
      {
        typeName = "mediumtext";
      }
      else if (typeName.IndexOf("longtext") == 0)
      {
        typeName = "longtext";
      }

      return base.ManifestizeReturnType(datatype, typeName, maxLength, precision, scale, isUnsigned, isLong);
    }

    /// <summary>
    /// Checks run in order on the CLR type, so bool never reaches the later branches.
    /// ServerDataType is lowercased only in the byte-array, date and string branches, so those
    /// branches need it to be non-null. The result is null when no branch matches.
    /// </summary>
    public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
    {
      string colServerDataType = dbColumn.ServerDataType;
      Type type = dbColumn.DataType;
      if (type == typeof(bool))
        return GetEdmPrimitiveType("boolean");
      else if (type == typeof(byte))
        return GetEdmPrimitiveType("tinyint");
      else if (type == typeof(sbyte))
        return GetEdmPrimitiveType("sbyte");
      else if (type == typeof(byte[])
        || type == typeof(sbyte[])
        || type == typeof(short[])
        || type == typeof(int[])
        || type == typeof(long[]))
      {
        // Matching ignores case, so "LONGBLOB" gives "longblob". "char byte" shares the binary
        // type, and unlisted names such as "blob" fall to "blob".
        switch (colServerDataType.ToLowerInvariant())
        {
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

          case "geometry":
            return GetEdmPrimitiveType("geometry");


          default:
            return GetEdmPrimitiveType("blob");
        }
      }
      else if (type == typeof(char))
        return GetEdmPrimitiveType("char");
      else if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
      {
        // Only "date" and "timestamp" keep their own type. For example, "datetime", "DATETIME(6)"
        // or any other name gives "datetime", and the same holds for DateTimeOffset.
        switch (colServerDataType.ToLowerInvariant())
        {
          case ("date"):
            return GetEdmPrimitiveType("date");
          case ("timestamp"):
            return GetEdmPrimitiveType("timestamp");

          default:
            return GetEdmPrimitiveType("datetime");
        }
      }
      else if (type == typeof(decimal))
        return GetEdmPrimitiveType("decimal");
      else if (type == typeof(double))
        return GetEdmPrimitiveType("double");
      else if (type == typeof(Guid))
        return GetEdmPrimitiveType("guid");
      else if (type == typeof(Int16))
        return GetEdmPrimitiveType("smallint");
      else if (type == typeof(Int32))
        return GetEdmPrimitiveType("int");
      else if (type == typeof(Int64))
        return GetEdmPrimitiveType("bigint");
      else if (type == typeof(UInt16))
      {
        // An unsigned column is widened one step because its range exceeds the signed type of the
        // same width. Unsigned smallint, up to 65535, becomes int, unsigned int becomes bigint and
        // unsigned bigint becomes decimal. Without the flag, the same-width signed type is used.
        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("smallint");
        return GetEdmPrimitiveType("int");
      }
      else if (type == typeof(UInt32))
      {
        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("int");
        return GetEdmPrimitiveType("bigint");
      }
      else if (type == typeof(UInt64))
      {
        if (!dbColumn.IsUnsigned)
          return GetEdmPrimitiveType("bigint");
        return GetEdmPrimitiveType("decimal");
      }
      else if (type == typeof(float))
        return GetEdmPrimitiveType("float");
      else if (type == typeof(TimeSpan))
        return GetEdmPrimitiveType("time");
      else if (type == typeof(string))
      {
        // "nchar" is merged into "char", and "varchar(max)" is matched as a literal name. Any
        // other server name, such as "varchar(50)", falls back to "varchar".
        switch (colServerDataType.ToLowerInvariant())
        {
          case ("char"):
          case ("nchar"):
            return GetEdmPrimitiveType("char");
          case ("text"):
            return GetEdmPrimitiveType("text");
          case ("tinytext"):
            return GetEdmPrimitiveType("tinytext");
          case ("mediumtext"):
            return GetEdmPrimitiveType("mediumtext");
          case ("longtext"):
            return GetEdmPrimitiveType("longtext");
          case ("varchar(max)"):
            return GetEdmPrimitiveType("varchar(max)");

          case ("set"):
            return GetEdmPrimitiveType("set");

          case ("enum"):
            return GetEdmPrimitiveType("enum");

          default:
            return GetEdmPrimitiveType("varchar");
        }
      }
      else if (type.FullName == "System.Data.Spatial.DbGeometry" || type.FullName == "Microsoft.SqlServer.Types.SqlGeometry" || type.FullName.StartsWith("NetTopologySuite.Geometries."))
      {
        return GetEdmPrimitiveType("spatial_geometry");
      }
      else if (type.FullName == "System.Data.Spatial.DbGeography" || type.FullName == "Microsoft.SqlServer.Types.SqlGeography")
      {
        return GetEdmPrimitiveType("spatial_geography");
      }
      return null;
    }

    public override string ManifestizeDefaultValue(StoragePrimitiveType primitiveType, string defaultValue)
    {
      // A null default is returned as is, so no default stays no default.
      if (defaultValue == null)
        return defaultValue;

      if (primitiveType.EntityDataType == EntityDataType.Boolean)
      {
        // A boolean default is translated only when it is a single character or a four-character
        // bit literal. For example, "b'1'" yields val '1' and "True", and a single "\0" yields
        // "False". Any other character, such as '5', goes to the base class.
        if (defaultValue.Length == 1 || (defaultValue.Length == 4 && defaultValue.StartsWith(@"b'") && defaultValue.EndsWith(@"'")))
        {
          char val;
          if (defaultValue.Length == 1)
            val = defaultValue[0];
          else
            val = defaultValue[2];
          if (val == '\0' || val == '0')
            return false.ToString();
          else if (val == '\x0001' || val == '1')
            return true.ToString();

          return base.ManifestizeDefaultValue(primitiveType, defaultValue);
        }
      }

      // Defaults of sbyte columns are always dropped. Boolean defaults of other lengths skip this
      // check and reach the base call below.
      if (primitiveType.EntityDataType == EntityDataType.SByte)
      {
        return null;
      }

      return base.ManifestizeDefaultValue(primitiveType, defaultValue);
    }

    public override void DemanifestizeStorageItem(ref string serverDataType, ref int precision, ref int scale, ref int maxLength, ref bool isUnsigned, ref string defaultValue)
    {
      // Undoes the manifest-only names that GetSSDLTypeName and ManifestizeColumn produce. Names
      // not listed are left unchanged.
      switch (serverDataType)
      {
        // sbyte becomes a plain tinyint and isUnsigned is not touched. The manifest name "tinyint"
        // itself stands for the unsigned byte mapping, so it sets isUnsigned.
        case "sbyte":
          serverDataType = "tinyint";
          break;
        case "tinyint":
          isUnsigned = true;
          break;
        // boolean is stored as tinyint(1). A default that TryParse accepts, such as "True" or
        // "false", becomes "1" or "0"; any other default is kept unchanged.
        case "boolean":
          serverDataType = "tinyint";
          precision = 1;
          bool oldBool;
          if (!String.IsNullOrEmpty(defaultValue) && Boolean.TryParse(defaultValue, out oldBool))
            defaultValue = oldBool ? "1" : "0";
          break;
        // A Guid occupies 16 bytes, so it is stored as binary(16).
        case "guid":
          serverDataType = "binary";
          maxLength = 16;
          break;
        case "spatial_geometry":
        case "spatial_geography":
          // Both spatial kinds share the one MySQL geometry type.
          serverDataType = "geometry";
          break;
      }
    }

    public override void ManifestizeColumn(EntityStorageColumnBase storageColumn, DbColumn dbColumn)
    {
      // The cast requires storageColumn to be a StorageColumn, otherwise it throws. A Guid column
      // gets the manifest name "guid" with every size facet cleared to -1, and
      // DemanifestizeStorageItem later turns it into binary(16).
      if (((EntityDeveloper.EntityFramework.Storage.StorageColumn)storageColumn).EntityDataType == EntityDataType.Guid)
      {
        storageColumn.DataType = "guid";
        storageColumn.MaxLength = -1;
        storageColumn.Precision = -1;
        storageColumn.Scale = -1;
      }
      else
        base.ManifestizeColumn(storageColumn, dbColumn);
    }

    public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
    {
      // Each case returns a manifest name and clears to -1 the facets that name does not use.
      // Decimal, Double and Single keep precision and scale, while dates and times keep precision
      // only.
      switch (typeName)
      {
        case EntityDataType.Binary:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          // The limits are 255, 65535 and 16777215 bytes. For example, MaxLength 1000 gives
          // "blob"; 0, a negative value or more than 16777215 gives "longblob". The length is
          // always cleared, because the blob type alone sets the size.
          if (typeInfo.MaxLength > 0)
          {
            if (typeInfo.MaxLength <= 0xFF)
            {
              typeInfo.MaxLength = -1;
              return "tinyblob";
            }
            else if (typeInfo.MaxLength <= 0xFFFF)
            {
              typeInfo.MaxLength = -1;
              return "blob";
            }
            else if (typeInfo.MaxLength <= 0xFFFFFF)
            {
              typeInfo.MaxLength = -1;
              return "mediumblob";
            }
          }
          typeInfo.MaxLength = -1;
          return "longblob";

        case EntityDataType.Boolean:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "boolean";

        case EntityDataType.Byte:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "tinyint";

        case EntityDataType.SByte:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "sbyte";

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
          // Fixed and variable strings of 1 to 255 keep MaxLength as char or varchar. For example,
          // 300 gives "text" and 70000 gives "mediumtext", both with the length cleared. A
          // fixed-length string over 255 takes the same text path, and 0 or unset gives
          // "longtext".
          if (typeInfo.IsFixedLength && typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 0xFF)
          {
            return "char";
          }
          else if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 0xFF)
          {
            return "varchar";
          }
          else if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 0xFFFF)
          {
            typeInfo.MaxLength = -1;
            return "text";
          }
          else if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 0xFFFFFF)
          {
            typeInfo.MaxLength = -1;
            return "mediumtext";
          }
          else
          {
            typeInfo.MaxLength = -1;
            return "longtext";
          }

        case EntityDataType.DateTime:
        case EntityDataType.DateTimeOffset:
          // DateTimeOffset is stored as a plain datetime and precision is left as given.
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "datetime";

        case EntityDataType.Time:
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "time";

        // Every geography subtype maps to one manifest name, which DemanifestizeStorageItem later
        // turns into "geometry".
        case EntityDataType.Geography:
        case EntityDataType.GeographyCollection:
        case EntityDataType.GeographyLineString:
        case EntityDataType.GeographyMultiLineString:
        case EntityDataType.GeographyMultiPoint:
        case EntityDataType.GeographyMultiPolygon:
        case EntityDataType.GeographyPoint:
        case EntityDataType.GeographyPolygon:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "spatial_geography";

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
          return "spatial_geometry";

        default:
          // Kinds not listed throw. The string "typeName" is the exception message, not the
          // parameter name.
          throw new ArgumentException("typeName");
      }
    }

    protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
    {
      // The same services type name is returned for every Entity Framework version.
      return "Devart.Data.MySql.Entity.MySqlEntityProviderServices";
    }
  }
}
