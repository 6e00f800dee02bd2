using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Data.Linq.Engine
{
  // Makes the nodes of SQL expression trees; the server types come from the provider's type system.
  public class SqlFactory
  {
    private readonly DataSourceInfo.TypeSystemProvider typeProvider;

    public SqlFactory(DataSourceInfo.TypeSystemProvider typeProvider)
    {
      this.typeProvider = typeProvider;
    }

    public DataSourceInfo.TypeSystemProvider TypeProvider
    {
      get { return typeProvider; }
    }

    private ProviderType TypeOf(Type clrType)
    {
      // With no provider or no CLR type, the node has no server type (null), but it is still
      // built.
      return typeProvider == null || clrType == null ? null : typeProvider.From(clrType);
    }

    public SqlExpression Null
    {
      get { return new SqlConstant(null, typeof(object), null, false); }
    }

    public SqlExpression VoidTypeExpression
    {
      get { return new SqlExpression(SqlNodeType.AnyNode, typeof(void), null, string.Empty, null); }
    }

    public SqlExpression ValueFromObject(object value)
    {
      return ValueFromObject(value, false);
    }

    public SqlExpression ValueFromObject(object value, bool isClientAside)
    {
      // A null value is typed as object.
      return ValueFromObject(value, value == null ? typeof(object) : value.GetType(), isClientAside);
    }

    public SqlExpression ValueFromObject(object value, Type clrType, bool isClientAside)
    {
      return new SqlConstant(value, clrType, TypeOf(clrType), isClientAside);
    }

    public SqlExpression Constant(object value, Type clrType)
    {
      return ValueFromObject(value, clrType, false);
    }

    public SqlExpression Integer(int value)
    {
      return ValueFromObject(value, typeof(int), false);
    }

    public SqlExpression Binary(SqlNodeType nodeType, SqlExpression left, SqlExpression right)
    {
      return Binary(nodeType, left, right, left.ClrType);
    }

    public SqlExpression Binary(SqlNodeType nodeType, SqlExpression left, SqlExpression right, Type clrType)
    {
      return new SqlSimpleTypeExpression(nodeType, clrType, TypeOf(clrType), null, new[] { left, right });
    }

    // A chain of one operator over the operands, left to right.
    private SqlExpression Chain(SqlNodeType nodeType, Type clrType, IEnumerable<SqlExpression> operands)
    {
      // No operands gives null, and a single operand is returned as it is, with no node. For a, b,
      // c the result is ((a op b) op c), and every inner node is typed clrType.
      SqlExpression result = null;
      foreach (SqlExpression operand in operands)
        result = result == null ? operand : Binary(nodeType, result, operand, clrType);
      return result;
    }

    public SqlExpression Add(Type clrType, params SqlExpression[] operands)
    {
      return Chain(SqlNodeType.Add, clrType, operands);
    }

    public SqlExpression Add(SqlExpression left, int right, Type clrType)
    {
      return Binary(SqlNodeType.Add, left, Integer(right), clrType);
    }

    public SqlExpression Subtract(SqlExpression left, int right, Type clrType)
    {
      return Binary(SqlNodeType.Sub, left, Integer(right), clrType);
    }

    public SqlExpression Subtract(SqlExpression left, SqlExpression right, Type clrType)
    {
      return Binary(SqlNodeType.Sub, left, right, clrType);
    }

    public SqlExpression Multiply(Type clrType, params SqlExpression[] operands)
    {
      return Chain(SqlNodeType.Mul, clrType, operands);
    }

    public SqlExpression Divide(SqlExpression left, SqlExpression right, Type clrType)
    {
      return Binary(SqlNodeType.Div, left, right, clrType);
    }

    public SqlExpression BinaryPlus(IList<SqlExpression> operands, Type clrType)
    {
      return Chain(SqlNodeType.Concat, clrType, operands);
    }

    public SqlExpression Rel(SqlNodeType nodeType, SqlExpression left, SqlExpression right)
    {
      return Binary(nodeType, left, right, typeof(bool));
    }

    public SqlExpression OrExpression(SqlExpression left, SqlExpression right)
    {
      return Binary(SqlNodeType.Or, left, right, typeof(bool));
    }

    public SqlExpression Like(SqlExpression expression, SqlExpression pattern, SqlExpression escape)
    {
      // The escape is optional, so the node has two or three operands; the formatter writes ESCAPE
      // only when there is a third.
      return new SqlExpression(SqlNodeType.Like, typeof(bool), TypeOf(typeof(bool)), null, escape == null ? new[] { expression, pattern } : new[] { expression, pattern, escape });
    }

    public SqlExpression Unary(SqlNodeType nodeType, SqlExpression operand)
    {
      // IsNull, IsNotNull and Not are boolean; every other node keeps its operand's CLR type.
      // Convert keeps the operand's server type, so a conversion to another server type goes
      // through UnaryCast or ConvertTo.
      Type clrType = nodeType == SqlNodeType.IsNull || nodeType == SqlNodeType.IsNotNull || nodeType == SqlNodeType.Not ? typeof(bool) : operand.ClrType;
      return new SqlSimpleTypeExpression(nodeType, clrType, nodeType == SqlNodeType.Convert ? operand.SqlType : TypeOf(clrType), null, new[] { operand });
    }

    public SqlExpression UnaryExpression(SqlNodeType nodeType, Type clrType, SqlExpression operand)
    {
      return new SqlSimpleTypeExpression(nodeType, clrType, TypeOf(clrType), null, new[] { operand });
    }

    public SqlExpression UnaryCast(Type clrType, ProviderType sqlType, SqlExpression operand)
    {
      return new SqlSimpleTypeExpression(SqlNodeType.Convert, clrType, sqlType, null, new[] { operand });
    }

    public SqlExpression ConvertTo(Type clrType, SqlExpression operand)
    {
      return UnaryCast(clrType, TypeOf(clrType), operand);
    }

    // The value of a nullable operand (the same value in SQL).
    public SqlExpression UnaryValueOf(SqlExpression operand)
    {
      // int? becomes int, and the server type stays the operand's. The "{0}" format writes the
      // operand's text unchanged.
      Type type = Nullable.GetUnderlyingType(operand.ClrType) ?? operand.ClrType;
      return new SqlSimpleTypeExpression(SqlNodeType.Value, type, operand.SqlType, "{0}", new[] { operand });
    }

    public SqlExpression FunctionCall(Type clrType, ProviderType sqlType, string name, params SqlExpression[] arguments)
    {
      return new SqlExpression(SqlNodeType.FunctionCall, clrType, sqlType, name, arguments);
    }

    public SqlExpression FunctionCall(Type clrType, ProviderType sqlType, string name, IEnumerable<SqlExpression> arguments)
    {
      return new SqlExpression(SqlNodeType.FunctionCall, clrType, sqlType, name, arguments);
    }

    public SqlExpression FunctionCall(Type clrType, string name, params SqlExpression[] arguments)
    {
      return FunctionCall(clrType, TypeOf(clrType), name, arguments);
    }

    public SqlExpression FunctionCall(ProviderType sqlType, string name, params SqlExpression[] arguments)
    {
      // The CLR type comes from the server type's CLR type, else from the first argument, else it
      // is object.
      Type clrType = sqlType != null && sqlType.ClrType != null ? sqlType.ClrType : arguments.Length > 0 ? arguments[0].ClrType : typeof(object);
      return FunctionCall(clrType, sqlType, name, arguments);
    }

    public SqlExpression MakeBinary(SqlNodeType nodeType, SqlExpression left, SqlExpression right)
    {
      // Comparisons and LIKE are boolean; every other operator takes the left operand's CLR type.
      bool relation = nodeType == SqlNodeType.EQ || nodeType == SqlNodeType.NE || nodeType == SqlNodeType.LT || nodeType == SqlNodeType.LE ||
        nodeType == SqlNodeType.GT || nodeType == SqlNodeType.GE || nodeType == SqlNodeType.Like || nodeType == SqlNodeType.NotLike;
      return Binary(nodeType, left, right, relation ? typeof(bool) : left.ClrType);
    }

    public SqlExpression MakeUnary(SqlNodeType nodeType, SqlExpression operand)
    {
      // Length nodes are always int, whatever the operand's type.
      if (nodeType == SqlNodeType.BinaryLength || nodeType == SqlNodeType.DATALENGTH)
        return new SqlExpression(nodeType, typeof(int), TypeOf(typeof(int)), null, new[] { operand });
      return Unary(nodeType, operand);
    }

    // A conversion to the CLR type's server type.
    public SqlExpression Cast(SqlExpression operand, Type clrType)
    {
      return ConvertTo(clrType, operand);
    }

    // A conversion that only changes the CLR type the value is read as (the SQL is the operand's).
    public SqlExpression CastUnchecked(SqlExpression operand, Type clrType)
    {
      return new SqlSimpleTypeExpression(SqlNodeType.Value, clrType, TypeOf(clrType), "{0}", new[] { operand });
    }

    // The comparison of two operands as a value of the CLR type (-1, 0, 1).
    public SqlExpression Call(Type clrType, SqlExpression left, SqlNodeType nodeType, SqlExpression right)
    {
      // Written as CASE WHEN left op right THEN 0 ELSE 1 END, so the result is 0 when the relation
      // holds and 1 otherwise.
      return SearchedCase(new[] { MakeBinary(nodeType, left, right), ValueFromObject(0, clrType, false) }, ValueFromObject(1, clrType, false));
    }

    // The operand read as a value of the CLR type.
    public SqlExpression Call(Type clrType, SqlExpression operand)
    {
      return ConvertTo(clrType, operand);
    }

    // A call of a server function whose type is that of its first argument.
    public SqlExpression Func(string name, params SqlExpression[] arguments)
    {
      // The first argument may be null. Null arguments are passed on, while void-typed arguments
      // such as VoidTypeExpression are dropped from the call.
      Type clrType = arguments.Length > 0 && arguments[0] != null ? arguments[0].ClrType : typeof(object);
      return FunctionCall(clrType, arguments.Length > 0 && arguments[0] != null ? arguments[0].SqlType : null, name, arguments.Where(a => a == null || a.ClrType != typeof(void)));
    }

    // SQL text given as a format over the operands.
    public SqlExpression AnyNode(ProviderType sqlType, string format, IEnumerable<SqlExpression> operands, Type clrType)
    {
      return new SqlSimpleTypeExpression(SqlNodeType.AnyNode, clrType, sqlType, format, operands);
    }

    public SqlExpression Coalesce(SqlExpression first, SqlExpression second)
    {
      // The result takes the first operand's CLR and server types.
      return FunctionCall(first.ClrType, first.SqlType, "COALESCE", first, second);
    }

    public SqlExpression CLRLENGTH(SqlExpression operand)
    {
      return new SqlExpression(SqlNodeType.DATALENGTH, typeof(int), TypeOf(typeof(int)), null, new[] { operand });
    }

    // CASE WHEN c1 THEN v1 ... ELSE e END: the whens are condition and value pairs.
    public SqlExpression SearchedCase(SqlExpression[] whens, SqlExpression @else)
    {
      // The whens come in condition and value pairs, so whens[1] is the first THEN value and sets
      // the CASE's type. With no whens the type comes from the else. For example, whens {c, 0} and
      // else 1 give the operands c, 0, 1, which are written as CASE WHEN c THEN 0 ELSE 1 END.
      Type clrType = whens.Length > 1 ? whens[1].ClrType : @else.ClrType;
      return new SqlExpression(SqlNodeType.Case, clrType, TypeOf(clrType), null, whens.Concat(new[] { @else }));
    }

    // A value of a CLR type built from its constructor's arguments (materialized on the client).
    public SqlExpression New(Type clrType, params SqlExpression[] arguments)
    {
      // The node has no server type.
      return new SqlExpression(SqlNodeType.New, clrType, null, null, arguments);
    }
  }
}
