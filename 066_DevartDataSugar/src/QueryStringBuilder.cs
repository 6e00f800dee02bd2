/*
 * Turns a parsed SELECT into a REST resource path with query arguments: the table name forms the
 * path, selected columns become fields, the WHERE tree becomes a JSON filter array and ORDER BY
 * becomes order_by. BuildQueryString creates one writer per call, WriteSelect fills its buffer and
 * Build returns the text. The filter is built by recursing over the expression tree, mapping
 * comparisons, LIKE, IN and null tests to operator objects and converting constants to the
 * column's stored form. Parameters stay as marked placeholders, and building the filter can switch
 * on a flag that adds deleted=true.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using Devart.Data.Expressions;

namespace Devart.Data.Sugar
{
  internal static class QueryStringBuilder
  {
    /// <summary>
    /// Column and table names in the select are looked up in the table metadata, and the metadata
    /// names are what get written.
    /// </summary>
    internal static string BuildQueryString(Devart.Connectivity.SqlInfoTable table, SqlSelect select, Devart.Data.SqlInfoManagerBase parameters)
    {
      QueryStringBuilder.QueryStringWriter writer = new QueryStringBuilder.QueryStringWriter(parameters, table);
      writer.WriteSelect(select);
      return writer.Build();
    }

    private sealed class QueryStringWriter
    {
      private StringBuilder builder;
      private Devart.Data.SqlInfoManagerBase parameters;
      private Devart.Connectivity.SqlInfoTable table;
      /// <summary>
      /// Set while the filter is built, when it compares the boolean deleted column for equality or
      /// inequality.
      /// </summary>
      private bool includeDeleted;

      internal QueryStringWriter(Devart.Data.SqlInfoManagerBase parameters, Devart.Connectivity.SqlInfoTable table)
      {
        this.builder = new StringBuilder();
        this.parameters = parameters;
        this.table = table;
      }

      internal string Build()
      {
        return this.builder.ToString();
      }

      internal void WriteSelect(SqlSelect select)
      {
        // The buffer is replaced so each WriteSelect starts from an empty string.
        this.builder = new StringBuilder();
        this.builder.Append("/" + this.table.GetName());
        // A WHERE clause switches the path to the filter endpoint, e.g. "/Accounts/filter" instead
        // of "/Accounts".
        if (select.Where != null)
          this.builder.Append("/filter");
        string separator = "?";
        StringBuilder fields = new StringBuilder();
        // Names are joined with commas before escaping, e.g. columns id and name give "id,name".
        for (int index = 0; index < select.Columns.Count; ++index)
        {
          fields.Append(((Devart.Connectivity.NamedColumnInfo) this.table.GetColumn(select.Columns[index].Name)).GetName());
          if (index < select.Columns.Count - 1)
            fields.Append(",");
        }
        this.builder.Append(separator + "fields=");
        this.builder.Append(Devart.Connectivity.ColumnUtils.EscapeQueryText(fields.ToString()));
        separator = "&";
        if (select.Where != null)
        {
          this.builder.Append(separator + "filter=");
          // The filter JSON is escaped as a whole, then the escaped placeholder markers are turned
          // back into literal braces, so a marked placeholder "{<=X=>}" ends up as "{X}" in the
          // query.
          this.builder.Append(Devart.Connectivity.ColumnUtils.EscapeQueryText(this.ToFilter(select.Where)).Replace("%7B%3C%3D", "{").Replace("%3D%3E%7D", "}"));
          // This must follow ToFilter, because ToFilter is what sets includeDeleted.
          if (this.includeDeleted)
            this.builder.Append("&deleted=true");
        }
        if (select.OrderBy != null && select.OrderBy.Count > 0)
        {
          this.builder.Append(separator + "order_by=");
          StringBuilder orderBy = new StringBuilder();
          for (int index = 0; index < select.OrderBy.Count; ++index)
          {
            // Each sort item must be a plain column; it is written as name:ASC or name:DESC, e.g.
            // "name:ASC,id:DESC".
            orderBy.Append(((Devart.Connectivity.NamedColumnInfo) this.table.GetColumn(((SqlColumn) select.OrderBy[index].Argument).Name)).GetName() + ":" + (select.OrderBy[index].Ascending ? "ASC" : "DESC"));
            if (index < select.OrderBy.Count - 1)
              orderBy.Append(",");
          }
          this.builder.Append(Devart.Connectivity.ColumnUtils.EscapeQueryText(orderBy.ToString()));
          // An explicit ORDER BY returns early so the id fallback below is not added as well.
          return;
        }
        // Without ORDER BY the query is ordered by id when the table has that column, and left
        // unordered otherwise.
        if (!this.table.HasColumn("id"))
          return;
        this.builder.Append(separator + "order_by=id");
      }

      private string ToFilter(SqlNode node)
      {
        // The top-level condition is wrapped in a one-element array, e.g.
        // [{"name":{"$equals":"x"}}].
        return ((object) new JArray() { this.ToJson(node) }).ToString();
      }

      private JToken ToJson(SqlNode node)
      {
        // AND and OR recurse into both sides, so a AND b AND c produces nested objects such as
        // {"$and":[{"$and":[a,b]},c]}.
        if (QueryStringWriter.IsLogical(node))
        {
          JObject logical = new JObject();
          JArray operands = new JArray();
          operands.Add(this.ToJson(((SqlBinary) node).Left));
          operands.Add(this.ToJson(((SqlBinary) node).Right));
          logical.Set(QueryStringWriter.GetLogicalOperator(((SqlBinary) node).Operation), (JToken) operands);
          return (JToken) logical;
        }
        JObject result = new JObject();
        if (node.Type == SqlNodeType.Binary)
        {
          SqlBinary sqlBinary = (SqlBinary) node;
          JObject condition = new JObject();
          // Comparisons expect a column on the left and a value on the right; the result is
          // {"col":{"$gt":5}} for col > 5.
          condition.Set(QueryStringWriter.GetComparisonOperator(sqlBinary.Operation), this.ToValue(sqlBinary.Right, (SqlColumn) sqlBinary.Left));
          Devart.Connectivity.SqlColumnInfo column = this.table.GetColumn(((SqlColumn) sqlBinary.Left).Name);
          result.Set(((Devart.Connectivity.NamedColumnInfo) column).GetName(), (JToken) condition);
          // Only equality or inequality on a boolean column named deleted sets the flag;
          // comparisons such as < do not.
          if (((Devart.Connectivity.NamedColumnInfo) column).GetName() == "deleted" && ((Devart.Connectivity.PickListColumnInfo) column).GetDbType() == DbType.Boolean && (sqlBinary.Operation == BinaryOperation.Equal || sqlBinary.Operation == BinaryOperation.NotEqual))
            this.includeDeleted = true;
        }
        else if (node.Type == SqlNodeType.Unary)
        {
          SqlUnary sqlUnary = (SqlUnary) node;
          if (sqlUnary.Operation == UnaryOperation.IsNull)
          {
            JObject condition = new JObject();
            // IS NULL and IS NOT NULL become $is_null and $not_null objects under the column name.
            condition.Set("$is_null", JToken.FromText(""));
            result.Set(((Devart.Connectivity.NamedColumnInfo) this.table.GetColumn(((SqlColumn) sqlUnary.Argument).Name)).GetName(), (JToken) condition);
          }
          else if (sqlUnary.Operation == UnaryOperation.IsNotNull)
          {
            JObject condition = new JObject();
            condition.Set("$not_null", JToken.FromText(""));
            result.Set(((Devart.Connectivity.NamedColumnInfo) this.table.GetColumn(((SqlColumn) sqlUnary.Argument).Name)).GetName(), (JToken) condition);
          }
          else if (sqlUnary.Operation == UnaryOperation.Not)
          {
            // NOT is handled only over an IN list, which becomes a $not_in condition.
            SqlIn sqlIn = (SqlIn) sqlUnary.Argument;
            result.Set(((Devart.Connectivity.NamedColumnInfo) this.table.GetColumn(((SqlColumn) sqlIn.Argument).Name)).GetName(), (JToken) this.ToInFilter(sqlIn, true));
          }
        }
        else if (node.Type == SqlNodeType.Like)
        {
          SqlLike sqlLike = (SqlLike) node;
          JObject condition = new JObject();
          // The pattern must be a string constant; only leading and trailing '%' are interpreted,
          // so "abc%" gives $starts "abc", "%abc" gives $ends "abc", "%abc%" gives $contains "abc"
          // and "abc" gives $equals "abc".
          string input = ((string) ((SqlConstant) sqlLike.Pattern).Value).Trim();
          if (input.EndsWith("%") && !input.StartsWith("%"))
            condition.Set("$starts", (JToken) new JValue(input.TrimEnd(new char[1]{ '%' })));
          else if (input.StartsWith("%") && !input.EndsWith("%"))
            condition.Set("$ends", (JToken) new JValue(input.TrimStart(new char[1]{ '%' })));
          else if (input.StartsWith("%") && input.EndsWith("%"))
            condition.Set("$contains", (JToken) new JValue(input.Trim(new char[1]{ '%' })));
          else
            condition.Set("$equals", (JToken) new JValue(input));
          // Unary operations other than the three above, and node types not handled here, leave
          // this object empty.
          result.Set(((Devart.Connectivity.NamedColumnInfo) this.table.GetColumn(((SqlColumn) sqlLike.Argument).Name)).GetName(), (JToken) condition);
        }
        else if (node.Type == SqlNodeType.In)
        {
          SqlIn sqlIn = (SqlIn) node;
          result.Set(((Devart.Connectivity.NamedColumnInfo) this.table.GetColumn(((SqlColumn) sqlIn.Argument).Name)).GetName(), (JToken) this.ToInFilter(sqlIn, false));
        }
        return (JToken) result;
      }

      /// <summary>
      /// Every list value is converted against the IN column, e.g. id NOT IN (1,2) gives
      /// {"$not_in":[1,2]}.
      /// </summary>
      private JObject ToInFilter(SqlIn sqlIn, bool negate = false)
      {
        JArray values = new JArray();
        for (int index = 0; index < sqlIn.Expressions.Count; ++index)
          values.Add(this.ToValue(sqlIn.Expressions[index], (SqlColumn) sqlIn.Argument));
        JObject condition = new JObject();
        condition.Set(negate ? "$not_in" : "$in", (JToken) values);
        return condition;
      }

      private JToken ToValue(SqlNode node, SqlColumn column)
      {
        // The metadata column is null when the table lacks the name, and ConvertConstant receives
        // that null.
        Devart.Connectivity.SqlColumnInfo field = this.table.HasColumn(column.Name) ? this.table.GetColumn(column.Name) : (Devart.Connectivity.SqlColumnInfo) null;
        if (node.Type == SqlNodeType.Parameter)
        {
          string name = ((SqlParameter) node).Name;
          // Parameters become marker strings around the placeholder name; WriteSelect later
          // unescapes these markers into braces.
          return JToken.FromObject((object) ("{<=" + this.parameters.GetPlaceholderName(name) + "=>}"));
        }
        if (node.Type == SqlNodeType.Null)
          return JToken.FromText("");
        return JToken.FromObject(QueryStringWriter.ConvertConstant((SqlConstant) node, field));
      }

      /// <summary>
      /// Pick-list columns of native type 13 or 15 map a non-empty string constant from display
      /// text to stored value, after trimming spaces and surrounding double quotes. Text without a
      /// match is passed on trimmed.
      /// </summary>
      private static object ConvertConstant(SqlConstant constant, Devart.Connectivity.SqlColumnInfo field)
      {
        if ((((Devart.Connectivity.PickListColumnInfo) field).GetNativeType() == 13 || ((Devart.Connectivity.PickListColumnInfo) field).GetNativeType() == 15) && (!string.IsNullOrEmpty(constant.Value as string) && ((Devart.Connectivity.PickListColumnInfo) field).GetValues() != null))
        {
          string value = ((string) constant.Value).Trim().TrimStart(new char[1]{ '"' }).TrimEnd(new char[1]{ '"' });
          for (int index = 0; index < ((Devart.Connectivity.PickListColumnInfo) field).GetValues().Length; ++index)
          {
            if (((Devart.Connectivity.PickListColumnInfo) field).GetValues()[index].GetText() == value)
            {
              value = ((Devart.Connectivity.PickListColumnInfo) field).GetValues()[index].GetValue();
              // The first matching text wins when several entries share it.
              break;
            }
          }
          return (object) value;
        }
        if (field != null && ((Devart.Connectivity.PickListColumnInfo) field).GetDbType() == DbType.Date)
          return (object) ((DateTime) constant.Value).ToString("yyyy-MM-dd");
        if (field != null && ((Devart.Connectivity.PickListColumnInfo) field).GetDbType() == DbType.Decimal)
        {
          string text = constant.Value as string;
          // String constants are parsed with the invariant culture, so "1.5" gives 1.5m regardless
          // of the current culture.
          if (text != null)
            return (object) decimal.Parse(text, (IFormatProvider) CultureInfo.InvariantCulture);
          return (object) Convert.ToDecimal(constant.Value);
        }
        return constant.Value;
      }

      /// <summary>
      /// Only AND and OR binaries count as logical; all other binaries are treated as comparisons.
      /// </summary>
      private static bool IsLogical(SqlNode node)
      {
        if (node.Type == SqlNodeType.Binary && (((SqlBinary) node).Operation == BinaryOperation.And || ((SqlBinary) node).Operation == BinaryOperation.Or))
          return true;
        return false;
      }

      private static string GetLogicalOperator(BinaryOperation operation)
      {
        switch (operation)
        {
          case BinaryOperation.And:
            return "$and";
          case BinaryOperation.Or:
            return "$or";
          default:
            // Any operation other than AND or OR stops the build with NotSupportedException naming
            // it.
            throw new NotSupportedException(operation.ToString());
        }
      }

      private static string GetComparisonOperator(BinaryOperation operation)
      {
        switch (operation)
        {
          case BinaryOperation.Equal:
            return "$equals";
          case BinaryOperation.NotEqual:
            return "$not_equals";
          case BinaryOperation.LessThan:
            return "$lt";
          case BinaryOperation.LessThanOrEqual:
            return "$lte";
          case BinaryOperation.GreaterThan:
            return "$gt";
          case BinaryOperation.GreaterThanOrEqual:
            return "$gte";
          default:
            // Operations outside the six comparisons, e.g. arithmetic, throw NotSupportedException
            // naming the operation.
            throw new NotSupportedException(operation.ToString());
        }
      }
    }
  }
}
