/*
 * Converts between CLR types, the DataAccessType enum, ADO.NET DbType values and DataTypeInfo
 * descriptions. ToDataAccessType goes from a CLR type to the enum, and ToNetType, ToDbType and
 * ToDatabaseType go from the enum outward. The mappings are not inverses, because several enum
 * members collapse onto one CLR type and some CLR types widen. TryParse reads an enum member from
 * text.
 */
using System;
using System.Data;
using EntityDeveloper.ReverseEngineering;
using EntityDeveloper.ReverseEngineering.Meta;
using EntityDeveloper.Common;

namespace EntityDeveloper.DataAccess
{
  public static class DataAccessTypeUtils
  {
    /// <summary>
    /// Maps through the single-argument overload, then promotes results when isLong is set. String
    /// kinds become Clob and binary kinds become Blob, and everything else is unchanged. For
    /// example, typeof(string) gives Varchar, which becomes Clob, and typeof(byte[]) gives
    /// VarBinary, which becomes Blob.
    /// </summary>
    public static DataAccessType ToDataAccessType(Type type, bool isLong)
    {
      var da = ToDataAccessType(type);
      if (isLong)
      {
        switch (da)
        {
          case DataAccessType.Varchar:
          case DataAccessType.StringFixedLength:
          case DataAccessType.StringVariableLength:
            return DataAccessType.Clob;
          case DataAccessType.Binary:
          case DataAccessType.VarBinary:
            return DataAccessType.Blob;
        }
      }
      return da;
    }

    /// <summary>
    /// Tries the primitive TypeCode first, then spatial and hierarchy types by full name, then a
    /// few framework types by identity. Anything left over yields Undefined, and a null type throws
    /// ArgumentNullException.
    /// </summary>
    public static DataAccessType ToDataAccessType(Type type)
    {
      if (type == null)
        throw new ArgumentNullException();

      // Type.GetTypeCode reports an enum by its underlying type, so an int-based enum maps to
      // Int32. Non-primitive types such as byte[] and Guid report TypeCode.Object and fall through
      // to the checks below.
      switch (Type.GetTypeCode(type))
      {
        case TypeCode.Boolean: return DataAccessType.Boolean;
        // The enum's Byte member is the signed one, so CLR byte maps to UByte and sbyte maps to
        // Byte.
        case TypeCode.Byte: return DataAccessType.UByte;
        case TypeCode.SByte: return DataAccessType.Byte;
        case TypeCode.Char: return DataAccessType.Character;
        case TypeCode.DateTime: return DataAccessType.DateTime;
        case TypeCode.Decimal: return DataAccessType.Decimal;
        case TypeCode.Double: return DataAccessType.Double;
        case TypeCode.Int16: return DataAccessType.Int16;
        case TypeCode.Int32: return DataAccessType.Int32;
        case TypeCode.Int64: return DataAccessType.Int64;
        case TypeCode.Single: return DataAccessType.Float;
        case TypeCode.String: return DataAccessType.Varchar;
        // Unsigned 16- and 32-bit integers widen to the next signed size. A round trip through
        // ToNetType therefore gives int for ushort and long for uint, while ulong keeps UInt64.
        case TypeCode.UInt16: return DataAccessType.Int32;
        case TypeCode.UInt32: return DataAccessType.Int64;
        case TypeCode.UInt64: return DataAccessType.UInt64;
      }
      
      // These types are matched by full-name string, so they are recognised without this code
      // referencing their assemblies.
      if (type.FullName == "System.Data.Spatial.DbGeometry" || type.FullName == "Microsoft.SqlServer.Types.SqlGeometry")
        return DataAccessType.Geometry;
      if (type.FullName == "System.Data.Spatial.DbGeography" || type.FullName == "Microsoft.SqlServer.Types.SqlGeography")
        return DataAccessType.Geography;
      if (type.FullName == "Microsoft.SqlServer.Types.SqlHierarchyId")
        return DataAccessType.HierarchyId;
      if (type == typeof(byte[]))
        return DataAccessType.VarBinary;
      if (type == typeof(Guid))
        return DataAccessType.Guid;
      if (type == typeof(TimeSpan))
        return DataAccessType.Time;
      // DateTimeOffset shares DateTime, so ToNetType turns it back into DateTime and the offset is
      // not kept in the enum value.
      if (type == typeof(DateTimeOffset))
        return DataAccessType.DateTime;
      if (type == typeof(object))
        return DataAccessType.Object;

      return DataAccessType.Undefined;
    }

    /// <summary>
    /// Picks the CLR type for an enum member. Geography, Geometry and HierarchyId try to load the
    /// SQL Server type and fall back to string. Any member not listed, including a numeric value
    /// cast to the enum, throws ArgumentException.
    /// </summary>
    public static Type ToNetType(this DataAccessType value)
    {
      switch (value)
      {
        case DataAccessType.UByte:
          return typeof(byte);

        case DataAccessType.Cursor:
        case DataAccessType.Other:
        case DataAccessType.Undefined:
          return typeof(object);

        case DataAccessType.Bit:
        case DataAccessType.Boolean:
          return typeof(bool);

        case DataAccessType.Byte:
          return typeof(sbyte);

        case DataAccessType.Character:
          return typeof(char);

        case DataAccessType.Object:
        case DataAccessType.Variant:
          return typeof(object);

        case DataAccessType.LongVarBinary:
        case DataAccessType.VarBinary:
        case DataAccessType.Binary:
        case DataAccessType.Blob:
        case DataAccessType.Filestream:
          return typeof(byte[]);

        case DataAccessType.UnicodeCharacter:
          // UnicodeCharacter maps to char here, while ToDatabaseType treats it as a one-character
          // string.
          return typeof(char);

        case DataAccessType.Date:
        case DataAccessType.DateTime:
          return typeof(DateTime);

        case DataAccessType.Time:
          return typeof(TimeSpan);

        case DataAccessType.Numeric:
        case DataAccessType.Decimal:
        case DataAccessType.Currency:
          return typeof(Decimal);

        case DataAccessType.Double:
          return typeof(double);

        case DataAccessType.Guid:
          return typeof(Guid);

        case DataAccessType.Int16:
          return typeof(short);

        case DataAccessType.Int32:
          return typeof(int);

        case DataAccessType.Int64:
          return typeof(long);

        case DataAccessType.UInt64:
          return typeof(ulong);

        case DataAccessType.Float:
        case DataAccessType.Real:
          return typeof(float);

        case DataAccessType.StringFixedLength:
        case DataAccessType.StringVariableLength:
        case DataAccessType.StringInfiniteLength:
        case DataAccessType.Varchar:
        case DataAccessType.LongVarchar:
        case DataAccessType.Clob:
          return typeof(string);

        case DataAccessType.UnicodeStringFixedLength:
        case DataAccessType.UnicodeStringVariableLength:
        case DataAccessType.UnicodeStringInfiniteLength:
          return typeof(string);

        case DataAccessType.Geography:
          {
            // SqlServerInfoUtils.GetTypeFromSqlServerType is looked up by name each call, and a
            // null result switches this member to string.
            var sqlGeographyType = SqlServerInfoUtils.GetTypeFromSqlServerType("Microsoft.SqlServer.Types.SqlGeography", false);
            if (sqlGeographyType != null)
              return sqlGeographyType;

            return typeof(string);
          }
        case DataAccessType.Geometry:
          {
            var sqlGeometryType = SqlServerInfoUtils.GetTypeFromSqlServerType("Microsoft.SqlServer.Types.SqlGeometry", false);
            if (sqlGeometryType != null)
              return sqlGeometryType;

            return typeof(string);
          }
        case DataAccessType.HierarchyId:
          {
            var sqlHierarchyIdType = SqlServerInfoUtils.GetTypeFromSqlServerType("Microsoft.SqlServer.Types.SqlHierarchyId", false);
            if (sqlHierarchyIdType != null)
              return sqlHierarchyIdType;

            return typeof(string);
          }

        default:
          throw new ArgumentException();
      }
    }

    /// <summary>
    /// Unlike ToNetType, this never throws, because unlisted members such as Cursor, Other and
    /// Object fall to DbType.Object. Varchar maps to the Unicode DbType.String, while
    /// StringVariableLength maps to AnsiString.
    /// </summary>
    public static DbType ToDbType(this DataAccessType value)
    {
      switch (value)
      {
        case DataAccessType.Undefined:
        case DataAccessType.Variant:
          return DbType.Object;

        case DataAccessType.UByte:
          return DbType.Byte;

        case DataAccessType.Bit:
        case DataAccessType.Boolean:
          return DbType.Boolean;

        case DataAccessType.Byte:
          return DbType.SByte;

        case DataAccessType.Character:
          return DbType.AnsiStringFixedLength;

        case DataAccessType.Date:
          return DbType.Date;

        case DataAccessType.DateTime:
          return DbType.DateTime;

        case DataAccessType.Time:
          return DbType.Time;

        case DataAccessType.Numeric:
        case DataAccessType.Decimal:
          return DbType.Decimal;

        case DataAccessType.Currency:
          return DbType.Currency;

        case DataAccessType.Double:
          return DbType.Double;

        case DataAccessType.Guid:
          return DbType.Guid;

        case DataAccessType.Int16:
          return DbType.Int16;

        case DataAccessType.Int32:
          return DbType.Int32;

        case DataAccessType.Int64:
          return DbType.Int64;

        case DataAccessType.Float:
        case DataAccessType.Real:
          return DbType.Single;

        case DataAccessType.StringFixedLength:
          return DbType.AnsiStringFixedLength;

        case DataAccessType.UnicodeCharacter:
        case DataAccessType.UnicodeStringFixedLength:
          return DbType.StringFixedLength;

        case DataAccessType.StringVariableLength:
        case DataAccessType.StringInfiniteLength:
          return DbType.AnsiString;

        case DataAccessType.UnicodeStringVariableLength:
        case DataAccessType.UnicodeStringInfiniteLength:
        case DataAccessType.Varchar:
        case DataAccessType.LongVarchar:
        case DataAccessType.Clob:
          return DbType.String;

        case DataAccessType.LongVarBinary:
        case DataAccessType.VarBinary:
        case DataAccessType.Binary:
        case DataAccessType.Blob:
        case DataAccessType.Filestream:
          return DbType.Binary;

        // Spatial and hierarchy members map to DbType.String here, whereas ToNetType may return
        // the SQL Server CLR type for them.
        case DataAccessType.Geography:
        case DataAccessType.Geometry:
        case DataAccessType.HierarchyId:
          return DbType.String;
        case DataAccessType.UInt64:
          return DbType.UInt64;
        default:
          return DbType.Object;
      }
    }

    /// <summary>
    /// Builds a DataTypeInfo for an enum member. String and binary kinds get explicit fixed-length,
    /// Unicode, long and length flags, and every other member only gets DataType from ToNetType.
    /// Members that ToNetType rejects therefore throw here too, and unset fields keep whatever a
    /// new DataTypeInfo holds.
    /// </summary>
    public static DataTypeInfo ToDatabaseType(this DataAccessType value)
    {
      DataTypeInfo result = new DataTypeInfo();
      switch (value)
      {
        case DataAccessType.StringFixedLength:
        case DataAccessType.UnicodeStringFixedLength:
          result.DataType = typeof(String);
          result.IsFixedLength = true;
          result.IsUnicode = value == DataAccessType.UnicodeStringFixedLength;
          break;
        // A single character is described as a fixed-length string of length 1, Unicode only for
        // UnicodeCharacter.
        case DataAccessType.Character:
        case DataAccessType.UnicodeCharacter:
          result.DataType = typeof(String);
          result.IsFixedLength = true;
          result.Length = 1;
          result.IsUnicode = value == DataAccessType.UnicodeCharacter;
          break;
        case DataAccessType.StringVariableLength:
        case DataAccessType.UnicodeStringVariableLength:
          result.DataType = typeof(String);
          result.IsUnicode = value == DataAccessType.UnicodeStringVariableLength;
          break;
        case DataAccessType.Binary:
          result.DataType = typeof(Byte[]);
          result.IsFixedLength = true;
          break;
        case DataAccessType.LongVarBinary:
        case DataAccessType.VarBinary:
          result.DataType = typeof(Byte[]);
          result.IsFixedLength = false;
          // Only LongVarBinary gets Int32.MaxValue as its length, while VarBinary leaves Length
          // unset.
          if (value == DataAccessType.LongVarBinary)
            result.Length = Int32.MaxValue;
          break;
        case DataAccessType.Blob:
          result.DataType = typeof(Byte[]);
          result.IsLong = true;
          break;
        case DataAccessType.StringInfiniteLength:
        case DataAccessType.UnicodeStringInfiniteLength:
        case DataAccessType.LongVarchar:
        case DataAccessType.Clob:
          result.DataType = typeof(String);
          result.IsLong = true;
          result.Length = Int32.MaxValue;
          // Only UnicodeStringInfiniteLength is marked Unicode here, so LongVarchar and Clob are
          // described as non-Unicode long strings.
          result.IsUnicode = value == DataAccessType.UnicodeStringInfiniteLength;
          break;
        default:
          // Varchar has no case above, so it lands here and gets only DataType string, with no
          // fixed-length or Unicode flags.
          result.DataType = value.ToNetType();
          break;
      }
      return result;
    }

    /// <summary>
    /// Parses case-insensitively, so "varchar" gives Varchar and true. Text that Enum.Parse rejects
    /// with ArgumentException, such as "nope", sets result to Object and returns false. A null
    /// string throws instead of returning false.
    /// </summary>
    public static bool TryParse(string value, out DataAccessType result)
    {
      if (value == null)
        throw new ArgumentNullException();

      try
      {
        // Enum.Parse also accepts numeric text, so "12" succeeds even when no member has that
        // value.
        result = (DataAccessType)Enum.Parse(typeof(DataAccessType), value, true);
        return true;
      }
      catch (ArgumentException)
      {
      }

      result = DataAccessType.Object;
      return false;
    }
  }
}
