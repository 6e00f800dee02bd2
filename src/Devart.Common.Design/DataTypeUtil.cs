// Own code: the native type mapping of the cloud providers' concept mapper (065 CrmObjectConceptMapper), written from
// its callers: a native type name (string, int, double, boolean, date, datetime, time, base64, ...) gives its DbType,
// which is also the provider type, and the .NET type of that.
using System;
using System.Data;

namespace Devart.Connectivity
{
  internal static class DataTypeUtil
  {
    internal static DbType GetDataType(string nativeType)
    {
      return GetDbType(nativeType);
    }

    internal static DbType GetDbType(string nativeType)
    {
      switch ((nativeType ?? "").ToLowerInvariant())
      {
        case "boolean": return DbType.Boolean;
        case "byte": return DbType.Byte;
        case "int": return DbType.Int32;
        case "long": return DbType.Int64;
        case "double":
        case "percent": return DbType.Double;
        case "currency": return DbType.Decimal;
        case "date": return DbType.Date;
        case "datetime": return DbType.DateTime;
        case "time": return DbType.Time;
        case "base64": return DbType.Binary;
        default: return DbType.String;
      }
    }

    internal static Type GetClrType(DbType type)
    {
      switch (type)
      {
        case DbType.Boolean: return typeof(bool);
        case DbType.Byte: return typeof(byte);
        case DbType.Int32: return typeof(int);
        case DbType.Int64: return typeof(long);
        case DbType.Double: return typeof(double);
        case DbType.Decimal: return typeof(decimal);
        case DbType.Date:
        case DbType.DateTime: return typeof(DateTime);
        case DbType.Time: return typeof(TimeSpan);
        case DbType.Binary: return typeof(byte[]);
        default: return typeof(string);
      }
    }
  }
}
