using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Data.Linq.Engine
{
  // A node of a SQL expression tree: its kind, CLR and server type, operands, and for some kinds a value or a
  // format (a function name or a SQL text with {0}, {1} ... for the operands).
  public class SqlExpression
  {
    private readonly List<SqlExpression> operands;

    internal SqlExpression(SqlNodeType nodeType, Type clrType, ProviderType sqlType, string format, IEnumerable<SqlExpression> operands)
    {
      NodeType = nodeType;
      ClrType = clrType;
      SqlType = sqlType;
      Format = format;
      this.operands = operands == null ? new List<SqlExpression>() : operands.ToList();
    }

    public SqlNodeType NodeType { get; internal set; }
    public Type ClrType { get; internal set; }
    public ProviderType SqlType { get; internal set; }
    public ProviderType ProviderType { get { return SqlType; } }
    public string Format { get; internal set; }
    public IList<SqlExpression> Operands { get { return operands; } }

    public void SetSqlType(ProviderType type)
    {
      SqlType = type;
    }
  }

  // A node whose server type is set after it is made (operators and conversions).
  public class SqlSimpleTypeExpression : SqlExpression
  {
    internal SqlSimpleTypeExpression(SqlNodeType nodeType, Type clrType, ProviderType sqlType, string format, IEnumerable<SqlExpression> operands)
      : base(nodeType, clrType, sqlType, format, operands)
    {
    }
  }

  // A value written into the SQL text (or passed as a parameter).
  public class SqlConstant : SqlExpression
  {
    internal SqlConstant(object value, Type clrType, ProviderType sqlType, bool isClientAside)
      : base(SqlNodeType.Value, clrType, sqlType, null, null)
    {
      Value = value;
      IsClientAside = isClientAside;
    }

    public object Value { get; private set; }
    public bool IsClientAside { get; private set; }
  }

  // The select of a query: its prefix (e.g. TOP n) and the select list, source, filter and order.
  public class SqlSelect : SqlExpression
  {
    internal SqlSelect(Type clrType)
      : base(SqlNodeType.Select, clrType, null, null, null)
    {
    }

    public SqlExpression Prefix { get; internal set; }
  }
}
