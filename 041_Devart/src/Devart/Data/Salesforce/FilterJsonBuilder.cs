/*
 * Turns the conditions and sort items of a parsed SELECT into JSON filter text, with each column
 * resolved to its API name through the supplied IObjectInfo. Every leaf comparison becomes an
 * object with column, operator and value, added to the filter list. At the same time filterLogic
 * records how the leaves combine, naming each leaf by its 1-based position in that list. ToJson
 * creates a new writer, runs it over the statement and then builds the string, because the
 * writer's logic string and counter only grow and are never reset.
 */
using System;
using System.Collections.Generic;
using Devart.Data.Expressions;
using Newtonsoft.Json.Linq;

namespace Devart.Data.Salesforce
{
  internal static partial class FilterJsonBuilder
  {
    /// <summary>
    /// Uses a fresh writer per call, so filter numbering always restarts at 1 for each statement.
    /// </summary>
    internal static string ToJson(SqlSelect st, IObjectInfo info)
    {
      FilterJsonWriter exec = new FilterJsonWriter(info);
      exec.Execute(st);

      return exec.Build();
    }

    private sealed partial class FilterJsonWriter
    {
      private IObjectInfo info;
      /// <summary>
      /// Built in step with the recursion in WriteCondition. For "A = 1 AND (B &gt; 2 OR C IS
      /// NULL)" it becomes "(1 AND (2 OR 3))". It starts as null, which C# string concatenation
      /// treats as empty.
      /// </summary>
      private string filterLogic;
      /// <summary>
      /// Pre-incremented before each append, so the first leaf is 1 and leaf N is always the Nth
      /// object added to the filter list.
      /// </summary>
      private int filterCount = 0;

      internal FilterJsonWriter(IObjectInfo info)
      {
        this.info = info;
      }

      internal string Build()
      {
        return json.ToString();
      }

      /// <summary>
      /// Walks the condition depth-first, left before right, so the leaf numbers in filterLogic
      /// follow the order in which filters are added. Anything that is not binary is cast to
      /// SqlUnary.
      /// </summary>
      private void WriteCondition(SqlExpression expression)
      {
        if (expression.Type == SqlExpressionType.Binary)
        {
          SqlBinary bin = (SqlBinary)expression;
          switch (bin.Operation)
          {
            case BinaryOperation.And:
              // The parentheses keep nesting explicit, so mixed AND/OR trees need no
              // operator-precedence rules in the logic string.
              filterLogic += "(";
              WriteCondition(bin.Left);
              filterLogic += " AND ";
              WriteCondition(bin.Right);
              filterLogic += ")";
              break;

            case BinaryOperation.Or:
              filterLogic += "(";
              WriteCondition(bin.Left);
              filterLogic += " OR ";
              WriteCondition(bin.Right);
              filterLogic += ")";
              break;

            // Any other binary operation is a leaf comparison and takes the next number.
            default: WriteBinaryFilter((SqlBinary)expression);
              break;
          }
        }

        else
        {
          SqlUnary unary = (SqlUnary)expression;
          UnaryOperation operation = unary.Operation;
          switch (operation)
          {
            case UnaryOperation.Not:
              // Prefixes the nested logic, so "NOT (a AND b)" yields " NOT (1 AND 2)".
              filterLogic += " NOT ";
              WriteCondition(unary.Argument);
              break;

            case UnaryOperation.IsNull:
            case UnaryOperation.IsNotNull:
              WriteUnaryFilter(unary);
              break;
          }
        }
      }

      /// <summary>
      /// Each sort argument is cast to SqlColumn, so every ORDER BY item must be a plain column.
      /// Ascending maps to "Asc" and otherwise to "Desc".
      /// </summary>
      private void WriteSortItems(List<OrderItem> cols)
      {
        foreach (OrderItem item in cols)
        {
          SqlColumn col = (SqlColumn)item.Argument;
          IFieldInfo fi = info.GetField(col.Name);

          JObject jObject = new JObject();
          jObject.Add("sortColumn", new JValue(fi.ApiName));
          jObject.Add("sortOrder", new JValue(item.Ascending ? "Asc" : "Desc"));
          this.sortColumns.Add(jObject);
        }
      }

      /// <summary>
      /// Expects the column on the left and the value on the right. The operator is mapped before
      /// the field lookup, so an unsupported operator throws before an unknown column would.
      /// </summary>
      private void WriteBinaryFilter(SqlBinary bin)
      {
        SqlColumn col = (SqlColumn)bin.Left;
        SqlExpression exp = bin.Right;

        string op = TransformBinaryToString(bin.Operation);

        IFieldInfo fi = info.GetField(col.Name);

        JObject jobject = new JObject();
        jobject.Add("column", new JValue(fi.ApiName));
        jobject.Add("operator", new JValue(op));
        jobject.Add("value", TransformExpressionToJson(exp));      
        this.filters.Add(jobject);

        filterLogic += ++filterCount;
      }

      private void WriteUnaryFilter(SqlUnary unary)
      {
        SqlColumn col = (SqlColumn)unary.Argument;
        IFieldInfo fi = info.GetField(col.Name);

        JObject jobject = new JObject();
        jobject.Add("column", new JValue(fi.ApiName));
        jobject.Add("operator", new JValue(TransformUnaryToString(unary.Operation)));
        // A null token becomes a JSON null, so "X IS NULL" is sent as X equals null.
        jobject.Add("value", null);
        this.filters.Add(jobject);

        filterLogic += ++filterCount;
      }

      /// <summary>
      /// A SQL NULL literal also yields a JSON null value. Parameters, functions and other value
      /// kinds throw.
      /// </summary>
      private JToken TransformExpressionToJson(SqlExpression exp)
      {
        if (exp.Type == SqlExpressionType.Constant)
          return new JValue(((SqlConstant)exp).Value);
        if (exp.Type == SqlExpressionType.Null)
          return null;

        throw new InvalidOperationException(string.Format("Unsupported filter value type '{0}'.", exp.Type));
      }

      /// <summary>
      /// Only the six comparisons are mapped. AND and OR never get here, because WriteCondition
      /// handles them itself.
      /// </summary>
      private string TransformBinaryToString(BinaryOperation operation)
      {
        switch (operation)
        {
          case BinaryOperation.Equals:
            return "equals";

          case BinaryOperation.NotEquals:
            return "notEqual";

          case BinaryOperation.GreaterThan:
            return "greaterThan";

          case BinaryOperation.GreaterThanOrEquals:
            return "greaterOrEqual";

          case BinaryOperation.LessThan:
            return "lessThan";

          case BinaryOperation.LessThanOrEquals:
            return "lessOrEqual";

          default:
            throw new InvalidOperationException(String.Format("Unsupported Comparison operator '{0}'", operation));
        }
      }

      /// <summary>
      /// Null tests reuse the equality operators paired with a null value rather than having
      /// operators of their own.
      /// </summary>
      private string TransformUnaryToString(UnaryOperation op)
      {
        switch (op)
        {
          case UnaryOperation.IsNull:
            return "equals";

          case UnaryOperation.IsNotNull:
            return "notEqual";

          default:
            throw new InvalidOperationException(String.Format("Unsupported unary operator '{0}'", op));
        }
      }
    }
  }
}
