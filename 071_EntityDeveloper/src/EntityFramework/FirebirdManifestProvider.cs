/*
 * Maps between Firebird column types and the storage primitive types of an Entity Framework
 * provider manifest, in both directions. ManifestizeDataType picks a manifest type for a database
 * column from its CLR type and, for dates, decimals and strings, from its server type name.
 * GetSSDLTypeName goes from a conceptual type to a manifest type name and adjusts precision, scale
 * and length on the way. DemanifestizeStorageItem then turns the few manifest-only names into
 * Firebird type spellings. Each name lookup reads the manifest type list, which is parsed once and
 * kept in a static field.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.Core;
using EntityDeveloper.Core.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
  public class FirebirdManifestProvider : EfManifestProvider
  {
    /// <summary>
    /// Static, so the parsed list is shared by every instance of this class and kept for the life
    /// of the process; it stays null until EdmPrimitiveTypes is first read.
    /// </summary>
    private static List<StoragePrimitiveType> _primitiveTypes;

    #region override properties

    public override string InvariantProviderName
    {
      get { return "FirebirdSql.Data.FirebirdClient"; }
    }

    public override string DefaultProviderManifestToken
    {
      get { return "2.5"; }
    }

    public override List<StoragePrimitiveType> EdmPrimitiveTypes
    {
      get {
        // Lazy: only the first read parses the manifest, and later reads return the same list
        // object.
        if (_primitiveTypes == null)
          _primitiveTypes = ParseProviderManifest();

        return _primitiveTypes;
      }
    }

    protected override string ProviderManifestText
    {
      get { return Properties.Resources.FirebirdSqlProviderManifest; }
    }

    #endregion

    #region override methods

    /// <summary>
    /// Only Decimal, DateTime and String get a Firebird-specific default here; every other kind is
    /// resolved by the base class.
    /// </summary>
    public override StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind) {
      switch (primitiveTypeKind) {
        case EntityDataType.Decimal:
          return GetEdmPrimitiveType("decimal");
        case EntityDataType.DateTime:
          return GetEdmPrimitiveType("timestamp");
        case EntityDataType.String:
          return GetEdmPrimitiveType("varchar");
      }

      return base.GetEdmPrimitiveType(primitiveTypeKind);
    }

    /// <summary>
    /// The CLR type is tested first and decides the result; the server type name matters only for
    /// DateTime, decimal and string. A CLR type not listed here gives null.
    /// </summary>
    public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn) {
      var serverDataType = dbColumn.ServerDataType;
      var dataType = dbColumn.DataType;

      // Booleans use the manifest-only name "smallint_bool", which DemanifestizeStorageItem turns
      // back into SMALLINT when the column is written out.
      if (dataType == typeof(bool))
        return GetEdmPrimitiveType("smallint_bool");

      if (dataType == typeof(byte) || dataType == typeof(sbyte))
        return GetEdmPrimitiveType("smallint");

      if (dataType == typeof(byte[]) || dataType == typeof(sbyte[]) || dataType == typeof(short[]) || dataType == typeof(int[]) || dataType == typeof(long[]))
        return GetEdmPrimitiveType("blob");

      if (dataType == typeof(char))
        return GetEdmPrimitiveType("char");

      if (dataType == typeof(DateTime)) {
        // Only an exact "date" (any case) keeps the date type; for example "TIMESTAMP" or "time"
        // both become timestamp.
        string name = serverDataType.ToLowerInvariant();
        
          if (name == "date")
            return GetEdmPrimitiveType("date");

          return GetEdmPrimitiveType("timestamp");
      }

      if (dataType == typeof(DateTimeOffset))
        return GetEdmPrimitiveType("timestamp");

      if (dataType == typeof(decimal)) {
        string name = serverDataType.ToLowerInvariant();

        if (name == "numeric")
          return GetEdmPrimitiveType("numeric");

        return GetEdmPrimitiveType("decimal");
      }

      if (dataType == typeof(double))
        return GetEdmPrimitiveType("double");

      if (dataType == typeof(Guid))
        return GetEdmPrimitiveType("guid");
      
      if (dataType == typeof(short) || dataType == typeof(ushort))
        return GetEdmPrimitiveType("smallint");

      if (dataType == typeof(int) || dataType == typeof(uint))
        return GetEdmPrimitiveType("int");
      
      if (dataType == typeof(long) || dataType == typeof(ulong))
        return GetEdmPrimitiveType("bigint");

      if (dataType == typeof(float))
        return GetEdmPrimitiveType("float");

      if (dataType == typeof(TimeSpan))
        return GetEdmPrimitiveType("time");

      // The server name is lowered first, so "BLOB SUB_TYPE TEXT" matches the clob case, and any
      // other string type, such as "varchar", falls to varchar.
      if (dataType == typeof(string)) {
        switch (serverDataType.ToLowerInvariant()) {
          case "char":
            return GetEdmPrimitiveType("char");

          case "blob sub_type text":
          case "clob":
            return GetEdmPrimitiveType("clob");

          default:
            return GetEdmPrimitiveType("varchar");
        }
      }

      return null;
    }

    /// <summary>
    /// Only serverDataType can change, and only for the three manifest-only names below; the
    /// comparison ignores case through ToLower, and the other ref parameters are left as they are.
    /// </summary>
    public override void DemanifestizeStorageItem(ref string serverDataType, ref int precision, ref int scale, ref int maxLength, ref bool isUnsigned, ref string defaultValue)
    {
      var name = serverDataType.ToLower();

      switch (name) {
        case "clob":
          serverDataType = "BLOB SUB_TYPE TEXT";
          break;

        case "double":
          serverDataType = "DOUBLE PRECISION";
          break;

        case "smallint_bool":
          serverDataType = "SMALLINT";
          break;
      }
    }

    /// <summary>
    /// Clears the facets that do not apply by setting them to -1. Decimal keeps its precision and
    /// scale, and Binary and Byte/SByte keep MaxLength. Any type not listed throws an
    /// ArgumentException.
    /// </summary>
    public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
    {
      switch (typeName) {
        case EntityDataType.Binary:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          return "blob";

        case EntityDataType.Boolean:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "smallint_bool";

        case EntityDataType.Byte:
        case EntityDataType.SByte:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          return "smallint";

        case EntityDataType.DateTime:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "timestamp";

        case EntityDataType.DateTimeOffset:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "timestamp";

        case EntityDataType.Decimal:
          typeInfo.MaxLength = -1;
          return "decimal";

        case EntityDataType.Double:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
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
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "float";

        case EntityDataType.String:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;

          // A fixed-length string becomes char whatever its length, and MaxLength is left
          // unchanged in every string case.
          if (typeInfo.IsFixedLength)
            return "char";
          
          // For example, MaxLength 32764 gives varchar and 32765 gives clob; -1 is also below the
          // limit and gives varchar.
          if (typeInfo.MaxLength < 32765)
            return "varchar";

          return "clob";

        case EntityDataType.Time:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "time";

        default:
          throw new ArgumentException("typeName");
      }
    }

    /// <summary>
    /// Entity Framework 6 uses a different provider-services type name; every other version gets
    /// the client library's name.
    /// </summary>
    protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
    {
      if (version == EntityFrameworkVersion.Version6)
        return "EntityFramework.Firebird.FbProviderServices";

      return "FirebirdSql.Data.FirebirdClient.FbProviderServices";
    }

    #endregion

  }
}
