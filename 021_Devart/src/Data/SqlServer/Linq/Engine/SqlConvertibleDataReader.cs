/*
 * Reads one column of an IDataRecord as a fixed CLR type even when the provider reports a
 * different column type. Each method asks the record for the field type, maps it to a TypeCode
 * through TypeHelpers.GetTypeCode, calls the typed getter for that stored type and casts the
 * result to the requested type. Any other stored type goes through GetValue and System.Convert.
 * The methods share no state and can be called in any order. SqlReflected looks these methods up
 * by name, so renaming one or adding an overload changes that lookup.
 */
using System;
using Devart.Data.Linq.Engine;
using System.Data;
using System.Data.SqlClient;

namespace Devart.Data.SqlServer.Linq.Engine
{
  /// <summary>
  /// No method here tests for DBNull, and the Convert fallbacks throw on DBNull.Value, so a null
  /// column has to be screened out before any of these methods is called.
  /// </summary>
  internal static class SqlConvertibleDataReader
  {
    #region Get* Methods
    /// <summary>
    /// Integral sources are narrowed with a plain cast, so in an unchecked context an out-of-range
    /// value wraps instead of failing: an Int64 column holding 300 comes back as 44. Only the
    /// Convert fallback throws OverflowException for a value outside 0..255.
    /// </summary>
    public static byte GetByte(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Byte:
          return record.GetByte(ordinal);
        case TypeCode.Int16:
          return (byte)record.GetInt16(ordinal);
        case TypeCode.SByte:
        case TypeCode.Int32:
          return (byte)record.GetInt32(ordinal);
        case TypeCode.Int64:
          return (byte)record.GetInt64(ordinal);
        default:
          // Covers decimal, floating-point, string and every other stored type; Convert rounds a
          // fractional value to the nearest even integer, so 2.5 becomes 2 and 3.5 becomes 4.
          return Convert.ToByte(record.GetValue(ordinal));
      }
    }

    public static sbyte GetSByte(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Byte:
          return (sbyte)record.GetByte(ordinal);
        case TypeCode.Int16:
          return (sbyte)record.GetInt16(ordinal);
        case TypeCode.SByte:
        case TypeCode.Int32:
          return (sbyte)record.GetInt32(ordinal);
        case TypeCode.Int64:
          return (sbyte)record.GetInt64(ordinal);
        default:
          return Convert.ToSByte(record.GetValue(ordinal));
      }
    }

    public static short GetInt16(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Byte:
          return (short)record.GetByte(ordinal);
        case TypeCode.Int16:
          return record.GetInt16(ordinal);
        case TypeCode.SByte:
        case TypeCode.Int32:
          return (short)record.GetInt32(ordinal);
        case TypeCode.Int64:
          return (short)record.GetInt64(ordinal);
        default:
          return Convert.ToInt16(record.GetValue(ordinal));
      }
    }

    /// <summary>
    /// Only the low 32 bits of an Int64 survive the cast: 4294967297 (2^32 + 1) is returned as 1.
    /// </summary>
    public static int GetInt32(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Byte:
          return (int)record.GetByte(ordinal);
        case TypeCode.Int16:
          return (int)record.GetInt16(ordinal);
        case TypeCode.SByte:
        case TypeCode.Int32:
          return record.GetInt32(ordinal);
        case TypeCode.Int64:
          return (int)record.GetInt64(ordinal);
        default:
          return Convert.ToInt32(record.GetValue(ordinal));
      }
    }

    public static long GetInt64(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Byte:
          return (long)record.GetByte(ordinal);
        case TypeCode.Int16:
          return (long)record.GetInt16(ordinal);
        case TypeCode.SByte:
        case TypeCode.Int32:
          return (long)record.GetInt32(ordinal);
        case TypeCode.Int64:
          return record.GetInt64(ordinal);
        default:
          return Convert.ToInt64(record.GetValue(ordinal));
      }
    }

    /// <summary>
    /// A signed source keeps its bit pattern when cast, so an Int16 column holding -1 is returned
    /// as 65535.
    /// </summary>
    public static ushort GetUInt16(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Byte:
          return (ushort)record.GetByte(ordinal);
        case TypeCode.Int16:
          return (ushort)record.GetInt16(ordinal);
        case TypeCode.SByte:
        case TypeCode.Int32:
          return (ushort)record.GetInt32(ordinal);
        case TypeCode.Int64:
          return (ushort)record.GetInt64(ordinal);
        default:
          return Convert.ToUInt16(record.GetValue(ordinal));
      }
    }

    public static uint GetUInt32(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Byte:
          return (uint)record.GetByte(ordinal);
        case TypeCode.Int16:
          return (uint)record.GetInt16(ordinal);
        case TypeCode.SByte:
        case TypeCode.Int32:
          return (uint)record.GetInt32(ordinal);
        case TypeCode.Int64:
          return (uint)record.GetInt64(ordinal);
        default:
          return Convert.ToUInt32(record.GetValue(ordinal));
      }
    }

    /// <summary>
    /// Casting a negative Int32 to ulong sign-extends first, so -1 becomes 18446744073709551615.
    /// </summary>
    public static ulong GetUInt64(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Byte:
          return (ulong)record.GetByte(ordinal);
        case TypeCode.Int16:
          return (ulong)record.GetInt16(ordinal);
        case TypeCode.SByte:
        case TypeCode.Int32:
          return (ulong)record.GetInt32(ordinal);
        case TypeCode.Int64:
          return (ulong)record.GetInt64(ordinal);
        default:
          return Convert.ToUInt64(record.GetValue(ordinal));
      }
    }

    /// <summary>
    /// A Decimal or Double column is rounded to the nearest float, so digits past about seven
    /// significant places are lost.
    /// </summary>
    public static float GetSingle(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Single:
          return record.GetFloat(ordinal);
        case TypeCode.Double:
          return (float)record.GetDouble(ordinal);
        case TypeCode.Decimal:
          return (float)record.GetDecimal(ordinal);
        default:
          return Convert.ToSingle(record.GetValue(ordinal));
      }
    }

    public static double GetDouble(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Single:
          return (double)record.GetFloat(ordinal);
        case TypeCode.Double:
          return record.GetDouble(ordinal);
        case TypeCode.Decimal:
          return (double)record.GetDecimal(ordinal);
        default:
          return Convert.ToDouble(record.GetValue(ordinal));
      }
    }

    /// <summary>
    /// Casting a float or double to decimal throws OverflowException for NaN, infinity or a
    /// magnitude beyond the decimal range, unlike the integral getters, which wrap.
    /// </summary>
    public static decimal GetDecimal(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Single:
          return (decimal)record.GetFloat(ordinal);
        case TypeCode.Double:
          return (decimal)record.GetDouble(ordinal);
        case TypeCode.Decimal:
          return record.GetDecimal(ordinal);
        default:
          return Convert.ToDecimal(record.GetValue(ordinal));
      }
    }

    public static DateTime GetDateTime(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);
      TypeCode typeCode = TypeHelpers.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.DateTime:
          return record.GetDateTime(ordinal);
        // Convert.ToDateTime parses the text with the current culture, so the same string can give
        // a different date or fail under another culture setting.
        case TypeCode.String:
          return Convert.ToDateTime(record.GetString(ordinal));
        default:
          return Convert.ToDateTime(record.GetValue(ordinal));
      }
    }

    /// <summary>
    /// The branch compares Type objects directly instead of a TypeCode, because TimeSpan has no
    /// TypeCode of its own and would map to Object.
    /// </summary>
    public static TimeSpan GetTimeSpan(IDataRecord record, int ordinal)
    {
      Type type = record.GetFieldType(ordinal);

      // A long column is taken as a count of 100-nanosecond ticks, so 10,000,000 is one second. A
      // TimeSpan column requires the record to be a SqlDataReader, or the cast throws
      // InvalidCastException. Any other value is unboxed from GetValue and throws if it is not a
      // TimeSpan.
      if (type == typeof(long))
        return new TimeSpan(record.GetInt64(ordinal));
      else if (type == typeof(TimeSpan))
        return ((SqlDataReader)((object)record)).GetTimeSpan(ordinal);
      else
        return (TimeSpan)record.GetValue(ordinal);
    }
    #endregion
  }
}
