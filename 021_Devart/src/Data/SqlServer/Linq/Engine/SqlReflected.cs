/*
 * Resolves the reflection handles for reader methods once and keeps them in static readonly
 * fields. One set is SqlDataReader's GetTimeSpan and GetDateTimeOffset. The other is every static
 * getter of SqlConvertibleDataReader. Each nested class fills its fields in its static
 * constructor, so the lookups run on first use and the same handles are shared afterwards.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;

using Devart.Data.SqlServer.Linq.Provider;
using Devart.Data.Linq.Engine;

namespace Devart.Data.SqlServer.Linq.Engine
{
  internal static class SqlReflected
  {
    internal static class TSqlDataReader
    {
      internal static readonly MethodInfo GetTimeSpan;
      internal static readonly MethodInfo GetDateTimeOffset;

      static TSqlDataReader()
      {
        Type sqlDataReaderType = typeof(SqlDataReader);
        Type[] int32Args = new Type[] { typeof(int) };

        // Both lookups ask for an overload with a single int parameter; GetMethod returns null if
        // the reader type has no such method.
        GetTimeSpan = sqlDataReaderType.GetMethod("GetTimeSpan", int32Args);
        GetDateTimeOffset = sqlDataReaderType.GetMethod("GetDateTimeOffset", int32Args);
      }
    }

    internal static class TSqlConvertibleDataReader
    {
      internal static readonly MethodInfo GetByte;
      internal static readonly MethodInfo GetSByte;
      internal static readonly MethodInfo GetInt16;
      internal static readonly MethodInfo GetInt32;
      internal static readonly MethodInfo GetInt64;
      internal static readonly MethodInfo GetUInt16;
      internal static readonly MethodInfo GetUInt32;
      internal static readonly MethodInfo GetUInt64;
      internal static readonly MethodInfo GetSingle;
      internal static readonly MethodInfo GetDouble;
      internal static readonly MethodInfo GetDecimal;
      internal static readonly MethodInfo GetDateTime;
      internal static readonly MethodInfo GetTimeSpan;

      static TSqlConvertibleDataReader()
      {
        Type sqlConvertibleDataReaderType = typeof(SqlConvertibleDataReader);

        // These lookups go by name alone. That works while each name has exactly one public method
        // on SqlConvertibleDataReader; a second overload makes GetMethod throw
        // AmbiguousMatchException, which surfaces as a TypeInitializationException on first use.
        GetByte = sqlConvertibleDataReaderType.GetMethod("GetByte");
        GetSByte = sqlConvertibleDataReaderType.GetMethod("GetSByte");
        GetInt16 = sqlConvertibleDataReaderType.GetMethod("GetInt16");
        GetInt32 = sqlConvertibleDataReaderType.GetMethod("GetInt32");
        GetInt64 = sqlConvertibleDataReaderType.GetMethod("GetInt64");
        GetUInt16 = sqlConvertibleDataReaderType.GetMethod("GetUInt16");
        GetUInt32 = sqlConvertibleDataReaderType.GetMethod("GetUInt32");
        GetUInt64 = sqlConvertibleDataReaderType.GetMethod("GetUInt64");
        GetSingle = sqlConvertibleDataReaderType.GetMethod("GetSingle");
        GetDouble = sqlConvertibleDataReaderType.GetMethod("GetDouble");
        GetDecimal = sqlConvertibleDataReaderType.GetMethod("GetDecimal");
        GetDateTime = sqlConvertibleDataReaderType.GetMethod("GetDateTime");
        GetTimeSpan = sqlConvertibleDataReaderType.GetMethod("GetTimeSpan");
      }
    }
  }
}
