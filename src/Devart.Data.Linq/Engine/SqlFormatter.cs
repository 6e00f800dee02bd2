using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Devart.Data.Linq.Engine
{
  // Writes a SQL expression tree as the data source's SQL text.
  public class SqlFormatter
  {
    private readonly DataSourceInfo info;

    public SqlFormatter(DataSourceInfo info)
    {
      this.info = info;
    }

    protected DataSourceInfo Info { get { return info; } }

    protected virtual string FormatAliasName(string aliasName)
    {
      return info.QuoteIdentifier(aliasName);
    }

    protected virtual string FormatEmptyFrom()
    {
      return string.Empty;
    }

    protected internal virtual string GetFormatForAssign()
    {
      return "{0} = {1}";
    }

    protected internal virtual string GetFormatForStoredProcedureCall(List<string> procParamNames, List<string> queryParamNames)
    {
      // {0} is left in the text for the procedure name. The query parameter names a and b give
      // CALL {0}(a, b).
      return "CALL {0}(" + string.Join(", ", queryParamNames) + ")";
    }

    protected internal virtual bool PlanStoredParameters
    {
      get { return false; }
    }

    protected internal virtual string GetOperator(SqlNodeType nodeType)
    {
      switch (nodeType)
      {
        case SqlNodeType.Add: return "+";
        case SqlNodeType.Sub: return "-";
        case SqlNodeType.Mul: return "*";
        case SqlNodeType.Div: return "/";
        case SqlNodeType.Mod: return "%";
        case SqlNodeType.Concat: return "||";
        case SqlNodeType.BitAnd: return "&";
        case SqlNodeType.BitOr: return "|";
        case SqlNodeType.BitXor: return "^";
        case SqlNodeType.Negate: return "-";
        case SqlNodeType.UnarPlus: return "+";
        case SqlNodeType.Not: return "NOT";
        case SqlNodeType.EQ: case SqlNodeType.EQ2V: return "=";
        case SqlNodeType.NE: case SqlNodeType.NotEQ2V: return "<>";
        case SqlNodeType.LT: return "<";
        case SqlNodeType.LE: return "<=";
        case SqlNodeType.GT: return ">";
        case SqlNodeType.GE: return ">=";
        case SqlNodeType.And: return "AND";
        case SqlNodeType.Or: return "OR";
        case SqlNodeType.Like: return "LIKE";
        case SqlNodeType.NotLike: return "NOT LIKE";
        case SqlNodeType.Is: return "IS";
        case SqlNodeType.IsNull: return "IS NULL";
        case SqlNodeType.IsNotNull: return "IS NOT NULL";
        case SqlNodeType.DATALENGTH: return "LENGTH";
        case SqlNodeType.BinaryLength: return "DATALENGTH";
        case SqlNodeType.Count: return "COUNT";
        case SqlNodeType.LongCount: return "COUNT";
      }
      throw new NotSupportedException(string.Format("The node '{0}' has no SQL operator.", nodeType));
    }

    // The SQL text of an expression; constants that are not written inline become parameters.
    public string Format(SqlExpression expression, IList<object> parameters)
    {
      StringBuilder text = new StringBuilder();
      Write(text, expression, parameters);
      return text.ToString();
    }

    private void Write(StringBuilder text, SqlExpression e, IList<object> parameters)
    {
      SqlConstant constant = e as SqlConstant;
      if (constant != null)
      {
        if (constant.Value == null)
          text.Append("NULL");
        else if (constant.IsClientAside || parameters == null)
          text.Append(Literal(constant.Value));
        else
        {
          parameters.Add(constant.Value);
          // A parameter is named by its index in the shared list; with a prefix of @, the first is
          // @p0 and the next @p1. Nested Format calls add to the same list, so the numbering
          // carries on through the whole statement.
          text.Append(info.ParameterPrefix).Append("p").Append(parameters.Count - 1);
        }
        return;
      }
      switch (e.NodeType)
      {
        case SqlNodeType.AnyNode:
        case SqlNodeType.Value when e.Format != null:
          // The operands are written first, into the same parameter list, and then substituted
          // into the format in the invariant culture. A null format writes nothing, and a
          // placeholder past the last operand makes string.Format throw.
          text.Append(string.Format(CultureInfo.InvariantCulture, e.Format ?? string.Empty, e.Operands.Select(o => (object)Format(o, parameters)).ToArray()));
          return;
        case SqlNodeType.FunctionCall:
          text.Append(e.Format).Append('(');
          for (int i = 0; i < e.Operands.Count; i++)
          {
            if (i > 0)
              text.Append(", ");
            Write(text, e.Operands[i], parameters);
          }
          text.Append(')');
          return;
        case SqlNodeType.Convert:
          text.Append("CAST(");
          Write(text, e.Operands[0], parameters);
          // With no server type, the CAST names the CLR type instead.
          text.Append(" AS ").Append(e.SqlType != null ? e.SqlType.ToQueryString() : e.ClrType.Name).Append(')');
          return;
        case SqlNodeType.Case:
          text.Append("CASE");
          // The operands are WHEN and THEN pairs, and the last operand is always the ELSE.
          for (int i = 0; i + 1 < e.Operands.Count; i += 2)
          {
            text.Append(" WHEN ");
            Write(text, e.Operands[i], parameters);
            text.Append(" THEN ");
            Write(text, e.Operands[i + 1], parameters);
          }
          text.Append(" ELSE ");
          Write(text, e.Operands[e.Operands.Count - 1], parameters);
          text.Append(" END");
          return;
        case SqlNodeType.IsNull:
        case SqlNodeType.IsNotNull:
          Write(text, e.Operands[0], parameters);
          text.Append(' ').Append(GetOperator(e.NodeType));
          return;
        case SqlNodeType.DATALENGTH:
        case SqlNodeType.BinaryLength:
        case SqlNodeType.Count:
        case SqlNodeType.LongCount:
          text.Append(GetOperator(e.NodeType)).Append('(');
          Write(text, e.Operands[0], parameters);
          text.Append(')');
          return;
        case SqlNodeType.Like:
        case SqlNodeType.NotLike:
          Write(text, e.Operands[0], parameters);
          text.Append(' ').Append(GetOperator(e.NodeType)).Append(' ');
          Write(text, e.Operands[1], parameters);
          if (e.Operands.Count > 2)
          {
            text.Append(" ESCAPE ");
            Write(text, e.Operands[2], parameters);
          }
          return;
      }
      if (e.Operands.Count == 1)
      {
        // NOT is followed by a space; other unary operators sit right against the parenthesis, as
        // in -(x).
        text.Append(GetOperator(e.NodeType)).Append(e.NodeType == SqlNodeType.Not ? " (" : "(");
        Write(text, e.Operands[0], parameters);
        text.Append(')');
        return;
      }
      if (e.Operands.Count == 2)
      {
        // Every binary node is parenthesized, so nesting keeps its order without precedence rules:
        // (a + b) * c is written ((a + b) * c).
        text.Append('(');
        Write(text, e.Operands[0], parameters);
        text.Append(' ').Append(GetOperator(e.NodeType)).Append(' ');
        Write(text, e.Operands[1], parameters);
        text.Append(')');
        return;
      }
      // A node with no operands or with three or more reaches here.
      throw new NotSupportedException(string.Format("The node '{0}' cannot be written as SQL.", e.NodeType));
    }

    private string Literal(object value)
    {
      if (value is bool)
        return (bool)value ? info.TrueLiteral : info.FalseLiteral;
      if (value is string || value is char || value is Guid)
        return info.StringQuote + value.ToString().Replace(info.StringQuote, info.StringQuote + info.StringQuote) + info.StringQuote;
      if (value is DateTime)
        return info.StringQuote + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + info.StringQuote;
      // The invariant culture keeps the decimal separator a dot, so 1.5 is written 1.5 in any
      // locale.
      return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
  }
}
