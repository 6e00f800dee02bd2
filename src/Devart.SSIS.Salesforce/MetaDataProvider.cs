using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Devart.Data.Salesforce;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Devart.SSIS.Salesforce
{
  // The fields of a Salesforce object as the components read them, and their SSIS data types.
  internal static class MetaDataProvider
  {
    // Longest text kept as DT_WSTR; longer text is DT_NTEXT.
    private const int MaxWStrLength = 4000;

    // An object name as typed or listed, without its quotes.
    public static string ExtractObjectName(string text)
    {
      text = text.Trim();
      if (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"')
        return text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
      return text;
    }

    // One row a field, from the provider's Columns collection: the name, whether it is an id or reference, nullable,
    // precision, scale and length, and the field's Salesforce type.
    public static DataTable GetColumns(string objectName, SalesforceConnection connection)
    {
      DataTable columns = connection.GetSchema("Columns", new[] { objectName });
      var table = new DataTable(objectName) { Locale = CultureInfo.InvariantCulture };
      table.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
      table.Columns.Add("IS_IDREF", typeof(string));
      table.Columns.Add("IS_NILLABLE", typeof(string));
      table.Columns.Add("NUMERIC_PRECISION", typeof(string));
      table.Columns.Add("NUMERIC_SCALE", typeof(string));
      table.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(short));
      table.Columns.Add("SS_DATA_TYPE", typeof(string));
      foreach (DataRow column in columns.Rows)
        table.Rows.Add((string)column["Name"], (bool)column["IsPrimaryKey"] ? "true" : "false", (bool)column["Nullable"] ? "true" : "false",
          Convert.ToString(column["Precision"], CultureInfo.InvariantCulture), Convert.ToString(column["Scale"], CultureInfo.InvariantCulture),
          (short)Math.Min(Convert.ToInt64(column["Length"]), short.MaxValue), (string)column["DataType"]);
      return table;
    }

    // The .NET type name and SSIS data type of a field. An id or reference is an 18-character string; a double with
    // a precision is a decimal. The flags carry the field's nullability (1 when nullable).
    public static void GetDotNetAndSSISType(bool isIdRef, bool isNillable, string numericPrecision, string numericScale, short maxLength,
      string ssDataType, out string typeName, out DataType type, out int length, out int precision, out int scale, out int subType, out uint flags)
    {
      length = 0;
      precision = 0;
      scale = 0;
      subType = 0;
      flags = isNillable ? 1u : 0u;
      if (isIdRef)
      {
        typeName = typeof(string).FullName;
        type = DataType.DT_WSTR;
        length = 18;
        return;
      }
      switch (ssDataType.ToUpperInvariant())
      {
        case "BOOLEAN":
          typeName = typeof(bool).FullName;
          type = DataType.DT_BOOL;
          break;
        case "BYTE":
          typeName = typeof(byte).FullName;
          type = DataType.DT_UI1;
          break;
        case "INT":
          typeName = typeof(int).FullName;
          type = DataType.DT_I4;
          break;
        case "DOUBLE":
          int.TryParse(numericPrecision, NumberStyles.Integer, CultureInfo.InvariantCulture, out precision);
          int.TryParse(numericScale, NumberStyles.Integer, CultureInfo.InvariantCulture, out scale);
          if (precision > 0)
          {
            typeName = typeof(decimal).FullName;
            type = DataType.DT_NUMERIC;
          }
          else
          {
            typeName = typeof(double).FullName;
            type = DataType.DT_R8;
            scale = 0;
          }
          break;
        case "DATE":
          typeName = typeof(DateTime).FullName;
          type = DataType.DT_DBDATE;
          break;
        case "DATETIME":
          typeName = typeof(DateTime).FullName;
          type = DataType.DT_DBTIMESTAMP;
          break;
        case "TIME":
          typeName = typeof(TimeSpan).FullName;
          type = DataType.DT_DBTIME;
          break;
        case "BINARY":
          typeName = typeof(byte[]).FullName;
          type = DataType.DT_IMAGE;
          break;
        default:
          typeName = typeof(string).FullName;
          if (maxLength > 0 && maxLength <= MaxWStrLength)
          {
            type = DataType.DT_WSTR;
            length = maxLength;
          }
          else
            type = DataType.DT_NTEXT;
          break;
      }
    }
  }
}
