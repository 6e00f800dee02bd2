/*
 * Node types for an SQL expression tree: operators, literals, parameters, predicates such as LIKE,
 * BETWEEN and IN, CASE, and function calls. Each node passes its own SqlExpressionType to the
 * SqlExpression base and keeps its operands as SqlExpression fields, so nodes nest to any depth.
 * Every Clone override builds a fresh node and calls Clone on each non-null child field and on
 * each list element, giving a deep copy of the subtree. Enums, flags, names and constant values
 * are assigned directly, and null children stay null in the copy.
 */
using System;
using System.Collections.Generic;
using Devart.Data.Internal.Parser;

namespace Devart.Data.Expressions
{
	#region SqlUnary
	
  /// <summary>
  /// One-operand node. The parameterless constructor leaves Operation at its default and Argument
  /// null, so both can be filled in afterwards.
  /// </summary>
  internal sealed class SqlUnary : SqlExpression
  {
    internal UnaryOperation Operation;
    internal SqlExpression Argument;

    internal SqlUnary()
      : base(SqlExpressionType.Unary)
    {
    }

    internal SqlUnary(UnaryOperation operation)
      : this()
    {
      Operation = operation;
    }

    internal SqlUnary(UnaryOperation operation, SqlExpression argument)
      : this(operation)
    {
      Argument = argument;
    }

    public override Object Clone()
    {
      SqlUnary res = new SqlUnary();
      res.Operation = Operation;
      // The operand is cloned recursively, so the copy shares no nodes with the original; a
      // missing operand stays null.
      if (Argument != null)
        res.Argument = (SqlExpression)Argument.Clone();
      return res;
    }
  }
	#endregion
	
	#region SqlNull

  internal sealed class SqlNull : SqlExpression
  {
    internal SqlNull()
      : base(SqlExpressionType.Null)
    {
    }

    public override Object Clone()
    {
      // Holds no state, so a clone is just a new instance.
      return new SqlNull();
    }
  }
  #endregion
  
  #region SqlConstant
  
	internal sealed class SqlConstant : SqlExpression
	{
		/// <summary>
		/// Held as a plain object, and Clone copies this reference, so a mutable value is shared
		/// between the original and its copy.
		/// </summary>
		internal Object Value;
		internal SqlDataType ValueType;

		internal SqlConstant()
			: base(SqlExpressionType.Constant)
		{
			// Every constructor chains here, so ValueType stays String unless the two-argument
			// constructor is used: new SqlConstant(5) still reports String.
			ValueType = SqlDataType.String;
		}

		internal SqlConstant(Object value)
			: this()
		{
			Value = value;
		}

		internal SqlConstant(Object value, SqlDataType dataType)
			: this()
		{
			Value = value;
			ValueType = dataType;
		}

    public override Object Clone()
    {
      SqlConstant res = new SqlConstant();
      res.Value = Value;
      res.ValueType = ValueType;
      return res;
    }
  }
	#endregion

	#region SqlParameter

	internal sealed partial class SqlParameter : SqlExpression
	{
		internal String Name;

		internal SqlParameter()
			: base(SqlExpressionType.Parameter)
		{
		}

		internal SqlParameter(String name)
			: this()
		{
			Name = name;
		}

		/// <summary>
		/// True only for a null Name, which is what the parameterless constructor, or a null name,
		/// gives.
		/// </summary>
		internal bool IsUnnamed
		{
			get { return Name == null; }
		}

    public override Object Clone()
    {
      SqlParameter res = new SqlParameter();
      res.Name = Name;
      return res;
    }
   }
  #endregion

	#region SqlBinary

  internal sealed class SqlBinary : SqlExpression
  {
    internal BinaryOperation Operation;
    internal SqlExpression Left;
    internal SqlExpression Right;

    internal SqlBinary()
      : base(SqlExpressionType.Binary)
    {
    }

    internal SqlBinary(BinaryOperation operation)
      : this()
    {
      Operation = operation;
    }

    internal SqlBinary(BinaryOperation operation, SqlExpression left, SqlExpression right)
      : this(operation)
    {
      Left = left;
      Right = right;
    }

    /// <summary>
    /// True for Plus, Minus, Multiply and Divide only; any other operation gives false.
    /// </summary>
    internal bool IsArithmetic
    {
      get
      {
        return Operation == BinaryOperation.Divide || Operation == BinaryOperation.Minus ||
          Operation == BinaryOperation.Multiply || Operation == BinaryOperation.Plus;
      }
    }

    /// <summary>
    /// True for the six equality and ordering comparisons; no Operation makes both this and
    /// IsArithmetic true.
    /// </summary>
    internal bool IsComparison
    {
      get
      {
        return Operation == BinaryOperation.Equals || Operation == BinaryOperation.GreaterThan ||
          Operation == BinaryOperation.GreaterThanOrEquals || Operation == BinaryOperation.LessThan ||
          Operation == BinaryOperation.LessThanOrEquals || Operation == BinaryOperation.NotEquals;
      }
    }

    public override Object Clone()
    {
      SqlBinary res = new SqlBinary();
      res.Operation = Operation;
      // Each side is cloned on its own, so a node with only one operand set still copies, with the
      // other left null.
      if (Left != null)
        res.Left = (SqlExpression)Left.Clone();
      if (Right != null)
        res.Right = (SqlExpression)Right.Clone();
      return res;
    }
  }
	#endregion

	#region SqlLike

  internal sealed class SqlLike : SqlExpression
  {
    internal SqlExpression Argument;
    internal SqlExpression Pattern;
    internal SqlExpression Escape;

    internal SqlLike()
      : base(SqlExpressionType.Like)
    {
    }

    internal SqlLike(SqlExpression argument, SqlExpression pattern, SqlExpression escape)
      : this()
    {
      Argument = argument;
      Pattern = pattern;
      Escape = escape;
    }

    public override Object Clone()
    {
      SqlLike res = new SqlLike();
      if (Argument != null)
        res.Argument = (SqlExpression)Argument.Clone();
      if (Pattern != null)
        res.Pattern = (SqlExpression)Pattern.Clone();
      if (Escape != null)
        res.Escape = (SqlExpression)Escape.Clone();
      return res;
    }
  }
	#endregion

	#region SqlBetween
  
  internal sealed class SqlBetween : SqlExpression
  {
    internal SqlExpression Argument;
    internal SqlExpression Begin;
    internal SqlExpression End;

    internal SqlBetween()
      : base(SqlExpressionType.Between)
    {
    }

    internal SqlBetween(SqlExpression argument, SqlExpression begin, SqlExpression end)
      : this()
    {
      Argument = argument;
      Begin = begin;
      End = end;
    }

    public override Object Clone()
    {
      SqlBetween res = new SqlBetween();
      if (Argument != null)
        res.Argument = (SqlExpression)Argument.Clone();
      if (Begin != null)
        res.Begin = (SqlExpression)Begin.Clone();
      if (End != null)
        res.End = (SqlExpression)End.Clone();
      return res;
    }
  }
	#endregion

	#region SqlIn

  internal sealed class SqlIn : SqlExpression
  {
    internal SqlExpression Argument;
    internal List<SqlExpression> Expressions;
    internal SqlExpression Subquery;

    internal SqlIn()
      : base(SqlExpressionType.In)
    {
    }

    internal SqlIn(SqlExpression argument, List<SqlExpression> listExprs, SqlExpression subquery)
      : this()
    {
      Argument = argument;
      Expressions = listExprs;
      Subquery = subquery;
    }

    /// <summary>
    /// A non-null Subquery decides the form, whatever Expressions holds; Clone still copies both.
    /// </summary>
    internal bool IsSubquery
    {
      get { return Subquery != null; }
    }

    public override Object Clone()
    {
      SqlIn res = new SqlIn();
      if (Argument != null)
        res.Argument = (SqlExpression)Argument.Clone();
      if (Expressions != null)
      {
        // The list is rebuilt with the same capacity and each element cloned, so changes to the
        // copy's list leave the original untouched.
        res.Expressions = new List<SqlExpression>(Expressions.Count);
        foreach (SqlExpression expr in Expressions)
        res.Expressions.Add((SqlExpression)expr.Clone());
      }
      if (Subquery != null)
        res.Subquery = (SqlExpression) Subquery.Clone();
      return res;
    }
  }
	#endregion

	#region SqlCase

  internal sealed class SqlCase : SqlExpression
  {
    internal SqlExpression Input;
    internal List<SqlExpression> When;
    internal List<SqlExpression> Then;
    internal SqlExpression Else;

    internal SqlCase()
      : base(SqlExpressionType.Case)
    {
      // Both lists start empty rather than null, so clauses can be appended straight away.
      When = new List<SqlExpression>();
      Then = new List<SqlExpression>();
    }

    /// <summary>
    /// True when an Input expression is set; without one, the When entries stand alone.
    /// </summary>
    internal bool IsSimpleFormat
    {
      get { return Input != null; }
    }

    public override Object Clone()
    {
      SqlCase res = new SqlCase();
      if (Input != null)
      res.Input = (SqlExpression) Input.Clone();
      if (Else != null)
      res.Else = (SqlExpression) Else.Clone();
      // The new node already has empty lists, so a null list in the source becomes an empty list
      // in the copy rather than null.
      if (When != null)
      {
        res.When = new List<SqlExpression>(When.Count);
        foreach (SqlExpression expr in When)
          res.When.Add((SqlExpression) expr.Clone());
      }
      if (Then != null)
      {
        res.Then = new List<SqlExpression>(Then.Count);
        foreach (SqlExpression expr in Then)
          res.Then.Add((SqlExpression) expr.Clone());
      }
      return res;
    }
  }
	#endregion
	
	#region SqlAggregateFunction
	
	internal sealed class SqlAggregateFunction : SqlExpression
	{
    internal SqlAggregationType AggregationType;
    internal SqlExpression Argument;
    internal bool IsDistinct;

    internal SqlAggregateFunction()
      : base(SqlExpressionType.AggregateFunction)
    {
    }

    public override object Clone()
    {
      SqlAggregateFunction res = new SqlAggregateFunction();
      res.AggregationType = AggregationType;
      res.IsDistinct = IsDistinct;
      if (Argument != null)
        res.Argument = (SqlExpression)Argument.Clone();
      return res;
    }
  }
  #endregion
	
	#region SqlCoreFunction
  
  /// <summary>
  /// No parameterless constructor exists, so Clone passes Name through the one-argument
  /// constructor.
  /// </summary>
  internal sealed class SqlCoreFunction : SqlExpression
  {
	  internal string Name;
    internal List<SqlExpression> Arguments;

    internal SqlCoreFunction(string name)
			: base(SqlExpressionType.CoreFunction)
		{
      Name = name;
		}

    internal SqlCoreFunction(string name, List<SqlExpression> args)
      : base(SqlExpressionType.CoreFunction)
    {
      Name = name;
      Arguments = args;
    }

    public override Object Clone()
    {
      SqlCoreFunction res = new SqlCoreFunction(Name);
      // Arguments left null by the single-argument constructor stay null in the copy; an empty
      // list is copied as an empty list.
      if (Arguments != null)
      {
        res.Arguments = new List<SqlExpression>(Arguments.Count);
        foreach (SqlExpression expr in Arguments)
          res.Arguments.Add((SqlExpression)expr.Clone());
      }
      return res;
    }
  }
  #endregion
}
