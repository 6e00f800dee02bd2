// Own code: the base of the SQL node classes (041's Devart.Data.Expressions nodes, which the cloud providers
// call SqlNode / SqlNodeType), their enums and the rewriting visitor, written from the callers.
using System;
using System.Collections.Generic;

namespace Devart.Data.Expressions
{
	internal enum SqlExpressionType
	{
		Unknown,
		Select,
		Insert,
		Update,
		Delete,
		StoredProcedure,
		Union,
		Table,
		Join,
		Column,
		Constant,
		Parameter,
		Null,
		Unary,
		Binary,
		Like,
		Between,
		In,
		Case,
		Exists,
		AggregateFunction,
		CoreFunction,
		OrderItem,
		Limit,
		// Kinds of node the Sugar rewriter (066) tells apart; the parser here makes none of them.
		Property,
		Method,
		Function,
		Bitwise
	}

	internal enum SqlDataType
	{
		Unknown,
		String,
		VarChar,
		Boolean,
		Integer,
		Decimal,
		Date,
		DateTime,
		Time
	}

	internal enum UnaryOperation
	{
		Not,
		Negate,
		IsNull,
		IsNotNull,
		// The argument is wrapped as it is (a no-op condition the rewriters add beside a comparison).
		Otherwise
	}

	// Both spellings the parts use name the same operation.
	internal enum BinaryOperation
	{
		Equals,
		Equal = Equals,
		NotEquals,
		NotEqual = NotEquals,
		GreaterThan,
		Greater = GreaterThan,
		GreaterThanOrEquals,
		GreaterThanOrEqual = GreaterThanOrEquals,
		GreaterOrEqual = GreaterThanOrEquals,
		LessThan,
		Less = LessThan,
		LessThanOrEquals,
		LessThanOrEqual = LessThanOrEquals,
		LessOrEqual = LessThanOrEquals,
		And,
		LogicalAnd = And,
		Or,
		Plus,
		Minus,
		Multiply,
		Divide,
		Concat
	}

	internal enum SqlJoinType { Inner, Left, Right, Full, Cross }

	internal enum SqlAggregationType { Count, Sum, Avg, Min, Max }

	internal enum SqlUnionType { Union, UnionAll, Intersect, Except }

	internal abstract class SqlExpression : ICloneable
	{
		private readonly SqlExpressionType type;

		protected SqlExpression(SqlExpressionType type)
		{
			this.type = type;
		}

		internal SqlExpressionType Type
		{
			get { return type; }
		}

		public abstract object Clone();

		internal SqlExpression Accept(SqlRewriter rewriter)
		{
			return rewriter.Visit(this);
		}
	}

	internal sealed class SqlUnion : SqlInput
	{
		internal SqlUnionType UnionType;
		internal SqlExpression Left;
		internal SqlExpression Right;

		internal SqlUnion()
			: base(SqlExpressionType.Union)
		{
		}

		public override object Clone()
		{
			SqlUnion n = new SqlUnion();
			n.Alias = Alias;
			n.Scoped = Scoped;
			n.UnionType = UnionType;
			if (Left != null)
				n.Left = (SqlExpression)Left.Clone();
			if (Right != null)
				n.Right = (SqlExpression)Right.Clone();
			return n;
		}
	}

	internal sealed class SqlExists : SqlExpression
	{
		internal SqlExpression Subquery;

		internal SqlExists()
			: base(SqlExpressionType.Exists)
		{
		}

		public override object Clone()
		{
			SqlExists n = new SqlExists();
			if (Subquery != null)
				n.Subquery = (SqlExpression)Subquery.Clone();
			return n;
		}
	}

	// Rebuilds a tree node by node; a visit that gives null means "cannot be rewritten".
	internal abstract class SqlRewriter : IDisposable
	{
		internal SqlExpression Visit(SqlExpression node)
		{
			if (node == null)
				return null;
			switch (node.Type)
			{
				case SqlExpressionType.Select: return VisitSelect((SqlSelect)node);
				case SqlExpressionType.Table: return VisitTable((SqlTable)node);
				case SqlExpressionType.Column: return VisitColumn((SqlColumn)node);
				case SqlExpressionType.AggregateFunction: return VisitAggregateFunction((SqlAggregateFunction)node);
				case SqlExpressionType.OrderItem: return VisitOrderItem((OrderItem)node);
				case SqlExpressionType.Limit: return VisitLimit((SqlLimit)node);
				case SqlExpressionType.Like: return VisitLike((SqlLike)node);
				case SqlExpressionType.In: return VisitIn((SqlIn)node);
				case SqlExpressionType.Binary: return VisitBinary((SqlBinary)node);
				case SqlExpressionType.Unary: return VisitUnary((SqlUnary)node);
				case SqlExpressionType.Between: return VisitBetween((SqlBetween)node);
				case SqlExpressionType.Join: return VisitJoin((SqlJoin)node);
				case SqlExpressionType.Union: return VisitUnion((SqlUnion)node);
				case SqlExpressionType.Case: return VisitCase((SqlCase)node);
				case SqlExpressionType.Exists: return VisitExists((SqlExists)node);
				case SqlExpressionType.CoreFunction: return VisitCoreFunction((SqlCoreFunction)node);
				case SqlExpressionType.Constant: return VisitConstant((SqlConstant)node);
				case SqlExpressionType.Null: return VisitNull((SqlNull)node);
				default: return (SqlExpression)node.Clone();
			}
		}

		internal virtual SqlExpression VisitSelect(SqlSelect select) { return (SqlExpression)select.Clone(); }
		internal virtual SqlExpression VisitTable(SqlTable table) { return (SqlExpression)table.Clone(); }
		internal virtual SqlExpression VisitColumn(SqlColumn column) { return (SqlExpression)column.Clone(); }

		internal virtual SqlExpression VisitAggregateFunction(SqlAggregateFunction aggregate)
		{
			SqlAggregateFunction n = new SqlAggregateFunction();
			n.AggregationType = aggregate.AggregationType;
			n.IsDistinct = aggregate.IsDistinct;
			n.Argument = Visit(aggregate.Argument);
			return n;
		}

		internal virtual SqlExpression VisitOrderItem(OrderItem item) { return new OrderItem(Visit(item.Argument), item.Ascending); }
		internal virtual SqlExpression VisitLimit(SqlLimit limit) { return new SqlLimit(Visit(limit.Count), Visit(limit.Offset)); }
		internal virtual SqlExpression VisitLike(SqlLike like) { return new SqlLike(Visit(like.Argument), Visit(like.Pattern), Visit(like.Escape)); }

		internal virtual SqlExpression VisitIn(SqlIn sqlIn)
		{
			List<SqlExpression> list = null;
			if (sqlIn.Expressions != null)
			{
				list = new List<SqlExpression>();
				foreach (SqlExpression e in sqlIn.Expressions)
					list.Add(Visit(e));
			}
			return new SqlIn(Visit(sqlIn.Argument), list, Visit(sqlIn.Subquery));
		}

		internal virtual SqlExpression VisitBinary(SqlBinary binary) { return new SqlBinary(binary.Operation, Visit(binary.Left), Visit(binary.Right)); }
		internal virtual SqlExpression VisitUnary(SqlUnary unary) { return new SqlUnary(unary.Operation, Visit(unary.Argument)); }
		internal virtual SqlExpression VisitBetween(SqlBetween between) { return new SqlBetween(Visit(between.Argument), Visit(between.Begin), Visit(between.End)); }
		internal virtual SqlExpression VisitJoin(SqlJoin join) { return (SqlExpression)join.Clone(); }
		internal virtual SqlExpression VisitUnion(SqlUnion union) { return (SqlExpression)union.Clone(); }
		internal virtual SqlExpression VisitCase(SqlCase sqlCase) { return (SqlExpression)sqlCase.Clone(); }
		internal virtual SqlExpression VisitExists(SqlExists exists) { return (SqlExpression)exists.Clone(); }
		internal virtual SqlExpression VisitCoreFunction(SqlCoreFunction function) { return (SqlExpression)function.Clone(); }
		internal virtual SqlExpression VisitConstant(SqlConstant constant) { return (SqlExpression)constant.Clone(); }
		internal virtual SqlExpression VisitNull(SqlNull sqlNull) { return (SqlExpression)sqlNull.Clone(); }

		public virtual void Dispose()
		{
		}
	}
}

namespace Devart.Data.Expressions
{
	// The bulk loaders of the cloud providers give a parameter its value's type.
	internal sealed partial class SqlParameter
	{
		internal SqlDataType ParameterType;

		internal SqlParameter(string name, SqlDataType type)
			: this(name)
		{
			ParameterType = type;
		}
	}
}
