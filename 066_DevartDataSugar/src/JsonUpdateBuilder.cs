/*
 * Turns a parsed update or insert statement and its bound parameter values into the JSON body for
 * one record, and supplies JSON-style quoting to the serialization base. The three-argument
 * constructor records the table name and the id parameter from the WHERE clause (for Update nodes
 * only), and pairs each target column with its value parameter. BuildJson then reads the current
 * parameter values, reshapes email, team and enum columns, and collects every email entry into one
 * "email" array. When no id parameter was recorded the record is treated as an insert, and null
 * values are skipped. FormatJsonValue and ConvertDoubleToString turn scalars into text and are
 * also called by SugarLoader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Data.Common;
using System.Data;
using Devart.Connectivity.Sql;
using Devart.Connectivity;
using Devart.Data.Expressions;
using Newtonsoft.Json.Linq;
using Devart.Data;

namespace Devart.Data.Sugar
{
  sealed class JsonUpdateBuilder : SerializationOptions
  {
    /// <summary>
    /// These are codes compared with SqlColumnInfo.NativeType: 13 and 15 both take the single-value
    /// text-to-value lookup, and 14 takes the list parsing.
    /// </summary>
    internal const int EnumNativeType = 13;
    internal const int MultiEnumNativeType = 14;
    internal const int RadioEnumNativeType = 15;

    private string tableName;
    private List<KeyValuePair<SqlColumnInfo, string>> fColumns;
    /// <summary>
    /// Holds the name of the parameter that carries the record id. It stays null for any statement
    /// that is not an Update node, and BuildJson reads null as an insert.
    /// </summary>
    private string paramValue;

    /// <summary>
    /// Leaves the table, column and id fields unset.
    /// </summary>
    internal JsonUpdateBuilder(SqlInfoManagerBase infoManager)
      : base(infoManager)
    {
    }

    internal JsonUpdateBuilder(SqlInfoManagerBase infoManager, SqlInfoTable table, SqlUpdateStatementBase statement)
      : base(infoManager)
    {
      if (statement == null)
        throw new ArgumentNullException();

      // Assumes the WHERE clause is a binary comparison with a parameter on its right side, such
      // as Id = :p.
      if (statement.Type == SqlNodeType.Update)
      {
        string sql = (((statement as SqlUpdate).Where as SqlBinary).Right as SqlParameter).Name;
        paramValue = infoManager.GetParam(sql).Name;
      }
      tableName = table.GetName();

      // Columns and Values are parallel lists: the i-th column is paired with the i-th value,
      // which must be a parameter. This pairing order is the order in which BuildJson emits keys.
      fColumns = new List<KeyValuePair<SqlColumnInfo, string>>();
      for (int i = 0; i < statement.Columns.Count; i++)
      {
        SqlColumnInfo ci = table.GetColumn(statement.Columns[i].Name);
        string paramName = (statement.Values[i] as SqlParameter).Name;
        fColumns.Add(new KeyValuePair<SqlColumnInfo, string>(ci, paramName));
      }
    }

    internal override string Quote
    {
      get { return "\""; }
    }

    internal override string EscapedQuote
    {
      get { return "\\\""; }
    }
    internal override string DateTimeFormat
    {
      get { return "MM/dd/yyyy HH:mm:ssZ"; }
    }

    internal override string DateFormat
    {
      get { return "yyyy-MM-dd"; }
    }

    /// <summary>
    /// Returns the JSON text of one record and sets mode to the id value's text, or to an empty
    /// string for an insert or a null id. Values are read from the parameters at call time, so they
    /// must be bound before the call.
    /// </summary>
    internal string BuildJson(SqlInfoManagerBase infoManager, out string mode)
    {
      JObject jobject = new JObject();
      JArray jarray = null;

      SqlColumnInfo columnInfo = null;
      object value = null;
      bool isInsert = paramValue == null;

      if (!isInsert)
      {
        object idValue = infoManager.GetParam(paramValue).Value;
        mode = idValue != null ? idValue.ToString() : "";
      }
      else
        mode = "";

      foreach (KeyValuePair<SqlColumnInfo, string> pair in fColumns)
      {
        columnInfo = pair.Key;
        value = infoManager.GetParam(pair.Value).Value;
        // On insert a null column is left out entirely. On update it is still written, and through
        // FormatJsonValue it becomes an empty string.
        if (isInsert && value == null)
          continue;

        if (columnInfo.PropName == "email_addresses_non_primary" && !string.IsNullOrEmpty(value as string))
        {
          if (jarray == null)
            jarray = new JArray();
          var emails = ((string)value).Split(';');
          foreach (var email in emails)
          {
            string[] features = email.Split(',');
            JObject jemail = new JObject();
            jemail.Add("email_address", JToken.FromObject(features[0]));
            jemail.Add("primary_address", JToken.FromObject(false));
            jemail.Add("reply_to_address", JToken.FromObject(false));
            jemail.Add("invalid_email", JToken.FromObject(features.Length > 1 && features[1] == "1"));
            jemail.Add("opt_out", JToken.FromObject(features.Length > 2 && features[2] == "1"));

            jarray.Add(jemail);
          }
        }
        else if (columnInfo.PropName == "email1" && !string.IsNullOrEmpty(value as string))
        {
          if (jarray == null)
            jarray = new JArray();
          JObject jsonEmail = new JObject();
          jsonEmail.Add("email_address", JToken.FromObject(value));
          jsonEmail.Add("primary_address", JToken.FromObject(true));
          jsonEmail.Add("reply_to_address", JToken.FromObject(false));

          // FirstOrDefault returns a default pair with a null Key when the statement has no such
          // column, and that case gives false.
          var valEmail = fColumns.FirstOrDefault(p => (p.Key.PropName == "invalid_email"));
          jsonEmail.Add("invalid_email", JToken.FromObject(valEmail.Key == null ? false : Convert.ToBoolean(infoManager.GetParam(valEmail.Value).Value)));
          valEmail = fColumns.FirstOrDefault(p => (p.Key.PropName == "email_opt_out"));
          jsonEmail.Add("opt_out", JToken.FromObject(valEmail.Key == null ? false : Convert.ToBoolean(infoManager.GetParam(valEmail.Value).Value)));
          jarray.Add(jsonEmail);
        }
        else if (columnInfo.PropName == "email")
        {
          // A raw JSON array replaces any entries added by earlier email columns. An empty or null
          // value yields an empty array, which is still written under "email".
          if (!string.IsNullOrEmpty(value as string))
          {
            try
            {
              jarray = JArray.Parse(value.ToString());
            }
            catch
            {
              throw new FormatException("The value of the column \"email\" has incorrect JSON format.");
            }
          }
          else
            jarray = new JArray();
        }
        else if (columnInfo.PropName == "team_name" && !string.IsNullOrEmpty(value as string))
        {
          // Example: "t1,t2" becomes [{id:"t1",primary:true},{id:"t2",primary:false}]; only the
          // first team is marked primary.
          JArray jTeam = new JArray();
          bool isFirst = true;
          var teams = ((string)value).Split(',');
          foreach (var team in teams)
          {
            JObject jteam = new JObject();
            jteam.Add("id", JToken.FromObject(team));
            jteam.Add("primary", JToken.FromObject(isFirst));
            isFirst = false;
            jTeam.Add(jteam);
          }

          jobject.Add(columnInfo.PropName, jTeam);
        }
        else if (columnInfo.NativeType == MultiEnumNativeType && !string.IsNullOrEmpty(value as string) && (columnInfo.Values != null))
        {
          // The value is a bracketed, comma-separated list. Braces group text so that commas and
          // whitespace inside them are kept, while whitespace outside braces is dropped. Example:
          // "[a, {b c}]" gives the items "a" and "b c".
          string text = ((string)value).TrimStart('[').TrimEnd(']');
          JArray jval = new JArray();

          List<string> list = new List<string>();
          string res = String.Empty;
          bool bOpenQuote = false;

          foreach (char c in text)
          {
            if (c == ',' && !bOpenQuote)
            {
              list.Add(res);
              res = String.Empty;
            }
            else if (c == '{')
              bOpenQuote = true;
            else if (c == '}')
              bOpenQuote = false;
            else if (bOpenQuote || !(c == ' ' || c == '\r' || c == '\n' || c == '\t'))
              res += c;
          }

          // Only a non-empty trailing item is kept, but empty items before a comma survive, so
          // "[a,,b]" yields "a", "" and "b".
          if (!String.IsNullOrEmpty(res))
            list.Add(res);

          foreach (string valueElem in list)
          {
            string temp = valueElem;
            // Each item is replaced by the Value of the first entry whose Text matches exactly.
            // Items with no match pass through unchanged.
            for (int i = 0; i < columnInfo.Values.Length; i++)
            {
              if (columnInfo.Values[i].Text == temp)
              {
                temp = columnInfo.Values[i].Value;
                break;
              }
            }
            jval.Add(JToken.FromObject(temp));
          }

          jobject.Add(columnInfo.PropName, jval);
          continue;
        }
        else
        {
          // Surrounding whitespace and quotes are stripped before the lookup. An empty value, or a
          // column without Values, falls through to the generic handling below.
          if (columnInfo.NativeType == EnumNativeType || columnInfo.NativeType == RadioEnumNativeType)
          {
            if (!string.IsNullOrEmpty(value as string) && columnInfo.Values != null)
            {
              string temp = ((string)value).Trim().TrimStart('"').TrimEnd('"');

              for (int i = 0; i < columnInfo.Values.Length; i++)
              {
                if (columnInfo.Values[i].Text == temp)
                {
                  temp = columnInfo.Values[i].Value;
                  break;
                }
              }
              jobject.Add(columnInfo.PropName, new JValue(temp));
              continue;
            }
          }

          if (columnInfo.DataType == DbType.Boolean && value != null)
            jobject.Add(columnInfo.PropName, new JValue(Convert.ToBoolean(value)));
          else
            jobject.Add(columnInfo.PropName, new JValue(FormatJsonValue(columnInfo, value)));
        }
      }

      // Every email-related column feeds this one array, which is added after the loop, so "email"
      // is the last key in the object.
      if (jarray != null)
        jobject.Add("email", jarray);

      // For inserts into the Employees table, this overwrites any employee_status value taken from
      // the columns.
      if (tableName == "Employees" && isInsert)
        jobject["employee_status"] = JToken.FromObject("Active");

      return jobject.ToString();
    }

    /// <summary>
    /// Null becomes an empty string and Boolean columns become lowercase "true"/"false". Floating
    /// types go through ConvertDoubleToString, and anything else uses ToString.
    /// </summary>
    internal static string FormatJsonValue(SqlColumnInfo columnInfo, object value)
    {
      if (value == null)
        return "";

      // DbType.Date keeps only the date as given (a DateTimeOffset's UTC date); the other types are
      // converted to UTC and become ISO text ending in Z.
      if (columnInfo.DataType == DbType.Date || columnInfo.DataType == DbType.DateTime || columnInfo.DataType == DbType.DateTime2 || columnInfo.DataType == DbType.DateTimeOffset || columnInfo.DataType == DbType.Time)
      {
        DateTime dt;
        // A string is parsed with the current culture. Any value that is not a DateTimeOffset or a
        // string must be a DateTime, or the cast throws.
        if (value is DateTimeOffset)
          dt = ((DateTimeOffset)value).UtcDateTime;
        else if (value is string)
          dt = DateTime.Parse((string)value);
        else
          dt = (DateTime)value;

        if (columnInfo.DataType == DbType.Date)
          return dt.ToString("yyyy-MM-dd");
        else
          return dt.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
      }

      // Numbers and Boolean text are normalised as well, so 1 gives "true" and "True" gives
      // "true".
      if (columnInfo.DataType == DbType.Boolean)
        return Convert.ToBoolean(value).ToString().ToLowerInvariant();
      if (value is bool)
        return value.ToString().ToLowerInvariant();
      if (value is double || value is decimal || value is float)
        return ConvertDoubleToString(value);
      else
        return value.ToString();
    }

    /// <summary>
    /// Makes sure the text has a decimal point. It formats invariantly, turns any comma into a
    /// point, and appends ".0" when no point remains. Example: 3.0 as a double gives "3" under g15
    /// and returns "3.0", while 2.5m stays "2.5".
    /// </summary>
    private static string ConvertDoubleToString(object value)
    {
      string res = String.Empty;
      if (value is long || value is Int32 || value is Int16)
        return value.ToString() + ".0";
      else if (value is string)
        res = (string)value;
      else if (value is double)
        res = ((double)value).ToString("g15", NumberFormatInfo.InvariantInfo);
      else if (value is decimal)
        res = ((decimal)value).ToString("g29", NumberFormatInfo.InvariantInfo);
      else if (value is float)
        res = Convert.ToDecimal((float)value).ToString("g15", NumberFormatInfo.InvariantInfo);
      else
        res = Convert.ToString(value, CultureInfo.InvariantCulture.NumberFormat);

      res = res.Replace(',', '.');
      if (res.IndexOf('.') == -1)
        return res.ToString() + ".0";
      return res;
    }

    /// <summary>
    /// String types have the JSON quote escaped before StrUtils.QuotedStr. Other types are
    /// converted by the base ConvertToString first, and null yields an unquoted empty string.
    /// </summary>
    internal override string FormatValue(DbType dataType, object value, SqlColumnInfo columnInfo = null)
    {
      if (value == null)
        return String.Empty;
      if ((dataType == DbType.String || dataType == DbType.AnsiString) || (dataType == DbType.StringFixedLength || dataType == DbType.AnsiStringFixedLength))
        return StrUtils.QuotedStr(value.ToString().Replace(Quote, EscapedQuote));
      return StrUtils.QuotedStr(base.ConvertToString(dataType, value, null));
    }
  }
}
