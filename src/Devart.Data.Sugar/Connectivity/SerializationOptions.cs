// Own code: the base of 066's JSON body builder (JsonUpdateBuilder): how values of a statement's parameters are
// written as text (quotes, date formats) (written from the callers).
using System;
using Devart.Data;
using System.Data;
using System.Globalization;

namespace Devart.Connectivity
{
  internal abstract class SerializationOptions
  {
    private readonly Devart.Data.SqlInfoManagerBase parameters;

    protected SerializationOptions(Devart.Data.SqlInfoManagerBase parameters)
    {
      this.parameters = parameters;
    }

    internal abstract string Quote { get; }
    internal abstract string EscapedQuote { get; }
    internal abstract string DateTimeFormat { get; }
    internal abstract string DateFormat { get; }

    internal abstract string FormatValue(DbType dataType, object value, SqlColumnInfo columnInfo = null);

    // A value of that type as text: dates in the formats of the service, other values in the invariant culture.
    internal string ConvertToString(DbType dataType, object value, SqlColumnInfo columnInfo)
    {
      if (value == null || value is DBNull)
        return "";
      if (value is DateTime)
        return ((DateTime)value).ToString(dataType == DbType.Date ? DateFormat : DateTimeFormat, CultureInfo.InvariantCulture);
      if (value is DateTimeOffset)
        return ((DateTimeOffset)value).UtcDateTime.ToString(dataType == DbType.Date ? DateFormat : DateTimeFormat, CultureInfo.InvariantCulture);
      if (value is bool)
        return (bool)value ? "true" : "false";
      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
  }
}

namespace Devart.Common
{
  internal static class StrUtils
  {
    internal static string QuotedStr(string text)
    {
      return "\"" + text + "\"";
    }
  }
}
