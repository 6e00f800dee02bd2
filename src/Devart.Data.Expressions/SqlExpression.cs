// Own code: the base of the SQL node classes (041's Devart.Data.Expressions nodes, which the cloud providers
// call SqlNode / SqlNodeType), their enums, the nodes no part holds (union, exists, custom statement), the
// rewriting visitor of the cloud providers and the visitors the Salesforce code derives from, written from the
// callers.
using System;
using System.Collections.Generic;

namespace Devart.Data.Expressions
{
	/// <summary>
	/// The value a node passes to its base constructor decides which Visit* method a visitor calls
	/// and which class it casts the node to. A node built with a type that doesn't match its class
	/// fails at that cast.
	/// </summary>
	internal enum SqlExpressionType
	{
		Unknown,
		Select,
		Insert,
		Update,
		Delete,
		StoredProcedure,
		Custom,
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
		Time,
		// The Salesforce provider's types.
		Byte,
		Int16,
		Int32,
		Int64,
		Single,
		Double,
		Guid,
		Binary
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

	// Every spelling the parts use names the same operation.
	internal enum BinaryOperation
	{
		/// <summary>
		/// An alias shares the value of the name it is set to. ToString may give any one of the
		/// names, and a switch can list only one name per value.
		/// </summary>
		Equals,
		Equal = Equals,
		NotEquals,
		NotEqual = NotEquals,
		GreaterThan,
		Greater = GreaterThan,
		Great = GreaterThan,
		GreaterThanOrEquals,
		GreaterThanOrEqual = GreaterThanOrEquals,
		GreaterOrEqual = GreaterThanOrEquals,
		GreatEquals = GreaterThanOrEquals,
		LessThan,
		Less = LessThan,
		LessThanOrEquals,
		LessThanOrEqual = LessThanOrEquals,
		LessOrEqual = LessThanOrEquals,
		LessEquals = LessThanOrEquals,
		And,
		LogicalAnd = And,
		Or,
		Plus,
		Add = Plus,
		Minus,
		Subtract = Minus,
		Multiply,
		Divide,
		Concat
	}

	// LeftOuter and FullOuter: the EF v4 translator's (060) spellings.
	internal enum SqlJoinType { Inner, Left, Right, Full, Cross, LeftOuter = Left, FullOuter = Full }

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

		/// <summary>
		/// The visitors return Clone() for nodes they don't rebuild. A rebuilt tree shares nodes
		/// with the source wherever a node's Clone keeps its children.
		/// </summary>
		public abstract object Clone();

		/// <summary>
		/// Dispatch goes by Type through the rewriter's switch, not by virtual call on the node.
		/// </summary>
		internal SqlExpression Accept(SqlRewriter rewriter)
		{
			return rewriter.Visit(this);
		}
	}

	internal sealed class SqlUnion : SqlInput
	{
		internal SqlUnionType UnionType;
		internal SqlInput Left;
		internal SqlInput Right;

		internal SqlUnion()
			: base(SqlExpressionType.Union)
		{
		}

		internal SqlUnion(SqlUnionType unionType, SqlInput left, SqlInput right)
			: this()
		{
			UnionType = unionType;
			Left = left;
			Right = right;
		}

		public override object Clone()
		{
			// Either side may be null, and the clone keeps it null.
			SqlUnion n = new SqlUnion(UnionType, Left == null ? null : (SqlInput)Left.Clone(), Right == null ? null : (SqlInput)Right.Clone());
			// Alias and Scoped are not constructor arguments, so each copy must set them by hand,
			// as the transform visitor does too.
			n.Alias = Alias;
			n.Scoped = Scoped;
			return n;
		}
	}

	internal sealed class SqlExists : SqlExpression
	{
		internal SqlExpression Argument;

		internal SqlExists()
			: base(SqlExpressionType.Exists)
		{
		}

		internal SqlExists(SqlExpression argument)
			: this()
		{
			Argument = argument;
		}

		public override object Clone()
		{
			return new SqlExists(Argument == null ? null : (SqlExpression)Argument.Clone());
		}
	}

	// A statement the parser keeps as text (the operation runs it as it is); Tag holds what the parser marked it with.
	internal sealed class SqlCustomStatement : SqlExpression
	{
		internal string Text;
		internal object Tag;

		internal SqlCustomStatement(string text, object tag)
			: base(SqlExpressionType.Custom)
		{
			Text = text;
			Tag = tag;
		}

		public override object Clone()
		{
			// Tag is handed to the clone as the same reference; only the node itself is new.
			return new SqlCustomStatement(Text, Tag);
		}
	}

	// Walks a tree node by node; every Visit* method visits the node's children, an override does its work and
	// calls the base to go on below.
	internal abstract class SqlVisitor
	{
		/// <summary>
		/// Kinds with no case here (Unknown, Property, Method, Function, Bitwise) are passed over
		/// together with everything under them.
		/// </summary>
		internal virtual void Visit(SqlExpression expr)
		{
			if (expr == null)
				return;
			switch (expr.Type)
			{
				case SqlExpressionType.Select: VisitSelect((SqlSelect)expr); break;
				case SqlExpressionType.Insert: VisitInsert((SqlInsert)expr); break;
				case SqlExpressionType.Update: VisitUpdate((SqlUpdate)expr); break;
				case SqlExpressionType.Delete: VisitDelete((SqlDelete)expr); break;
				case SqlExpressionType.StoredProcedure: VisitStoredProcedure((SqlStoredProcedure)expr); break;
				// A custom statement is only text and has no child nodes.
				case SqlExpressionType.Custom: break;
				case SqlExpressionType.Union: VisitUnion((SqlUnion)expr); break;
				case SqlExpressionType.Table: VisitTable((SqlTable)expr); break;
				case SqlExpressionType.Join: VisitJoin((SqlJoin)expr); break;
				case SqlExpressionType.Column: VisitColumn((SqlColumn)expr); break;
				case SqlExpressionType.Constant: VisitConstant((SqlConstant)expr); break;
				case SqlExpressionType.Parameter: VisitParameter((SqlParameter)expr); break;
				case SqlExpressionType.Null: VisitNull((SqlNull)expr); break;
				case SqlExpressionType.Unary: VisitUnary((SqlUnary)expr); break;
				case SqlExpressionType.Binary: VisitBinary((SqlBinary)expr); break;
				case SqlExpressionType.Like: VisitLike((SqlLike)expr); break;
				case SqlExpressionType.Between: VisitBetween((SqlBetween)expr); break;
				case SqlExpressionType.In: VisitIn((SqlIn)expr); break;
				case SqlExpressionType.Case: VisitCase((SqlCase)expr); break;
				case SqlExpressionType.Exists: VisitExists((SqlExists)expr); break;
				case SqlExpressionType.AggregateFunction: VisitAggregateFunction((SqlAggregateFunction)expr); break;
				case SqlExpressionType.CoreFunction: VisitCoreFunction((SqlCoreFunction)expr); break;
				case SqlExpressionType.OrderItem: VisitOrderItem((OrderItem)expr); break;
				case SqlExpressionType.Limit: VisitLimit((SqlLimit)expr); break;
			}
		}

		/// <summary>
		/// A null list is skipped; null items are skipped by Visit.
		/// </summary>
		private void VisitList<T>(List<T> list) where T : SqlExpression
		{
			if (list != null)
				foreach (T item in list)
					Visit(item);
		}

		/// <summary>
		/// Children are visited in clause order, so an override sees From before the Where, GroupBy
		/// and Having that refer to it.
		/// </summary>
		protected virtual void VisitSelect(SqlSelect expr)
		{
			VisitList(expr.Columns);
			Visit(expr.From);
			Visit(expr.Where);
			VisitList(expr.GroupBy);
			Visit(expr.Having);
			VisitList(expr.OrderBy);
			Visit(expr.Limit);
		}

		protected virtual void VisitInsert(SqlInsert expr)
		{
			Visit(expr.Table);
			VisitList(expr.Columns);
			VisitList(expr.Values);
			Visit(expr.Returning);
		}

		protected virtual void VisitUpdate(SqlUpdate expr)
		{
			Visit(expr.Table);
			VisitList(expr.Columns);
			VisitList(expr.Values);
			Visit(expr.Where);
			Visit(expr.Returning);
		}

		protected virtual void VisitDelete(SqlDelete expr)
		{
			Visit(expr.Table);
			Visit(expr.Where);
			Visit(expr.Returning);
		}

		protected virtual void VisitStoredProcedure(SqlStoredProcedure expr) { VisitList(expr.Arguments); }
		protected virtual void VisitUnion(SqlUnion expr) { Visit(expr.Left); Visit(expr.Right); }
		protected virtual void VisitTable(SqlTable expr) { }
		protected virtual void VisitJoin(SqlJoin expr) { Visit(expr.Left); Visit(expr.Right); Visit(expr.Condition); }
		protected virtual void VisitColumn(SqlColumn expr) { Visit(expr.Expression); }
		protected virtual void VisitConstant(SqlConstant expr) { }
		protected virtual void VisitParameter(SqlParameter expr) { }
		protected virtual void VisitNull(SqlNull expr) { }
		protected virtual void VisitUnary(SqlUnary expr) { Visit(expr.Argument); }
		protected virtual void VisitBinary(SqlBinary expr) { Visit(expr.Left); Visit(expr.Right); }
		protected virtual void VisitLike(SqlLike expr) { Visit(expr.Argument); Visit(expr.Pattern); Visit(expr.Escape); }
		protected virtual void VisitBetween(SqlBetween expr) { Visit(expr.Argument); Visit(expr.Begin); Visit(expr.End); }
		protected virtual void VisitIn(SqlIn expr) { Visit(expr.Argument); VisitList(expr.Expressions); Visit(expr.Subquery); }

		/// <summary>
		/// When and Then are paired by index but visited as two lists: every When comes before any
		/// Then.
		/// </summary>
		protected virtual void VisitCase(SqlCase expr)
		{
			Visit(expr.Input);
			VisitList(expr.When);
			VisitList(expr.Then);
			Visit(expr.Else);
		}

		protected virtual void VisitExists(SqlExists expr) { Visit(expr.Argument); }
		protected virtual void VisitAggregateFunction(SqlAggregateFunction expr) { Visit(expr.Argument); }
		protected virtual void VisitCoreFunction(SqlCoreFunction expr) { VisitList(expr.Arguments); }
		protected virtual void VisitOrderItem(OrderItem expr) { Visit(expr.Argument); }
		protected virtual void VisitLimit(SqlLimit expr) { Visit(expr.Count); Visit(expr.Offset); }
	}

	/// <summary>
	/// This adds an empty Dispose so derived visitors can be used in a using block.
	/// </summary>
	internal abstract class SqlBlankVisitor : SqlVisitor, IDisposable
	{
		public virtual void Dispose()
		{
		}
	}

	// Rebuilds a tree: every Visit* method gives a new node made of its visited children (the original stays as
	// it is); an override may give another node, or null where the node can't be taken over.
	internal abstract class SqlTransformVisitor : IDisposable
	{
		internal virtual SqlExpression Visit(SqlExpression expr)
		{
			if (expr == null)
				return null;
			switch (expr.Type)
			{
				case SqlExpressionType.Select: return VisitSelect((SqlSelect)expr);
				case SqlExpressionType.Insert: return VisitInsert((SqlInsert)expr);
				case SqlExpressionType.Update: return VisitUpdate((SqlUpdate)expr);
				case SqlExpressionType.Delete: return VisitDelete((SqlDelete)expr);
				case SqlExpressionType.StoredProcedure: return VisitStoredProcedure((SqlStoredProcedure)expr);
				case SqlExpressionType.Union: return VisitUnion((SqlUnion)expr);
				case SqlExpressionType.Table: return VisitTable((SqlTable)expr);
				case SqlExpressionType.Join: return VisitJoin((SqlJoin)expr);
				case SqlExpressionType.Column: return VisitColumn((SqlColumn)expr);
				case SqlExpressionType.Constant: return VisitConstant((SqlConstant)expr);
				case SqlExpressionType.Parameter: return VisitParameter((SqlParameter)expr);
				case SqlExpressionType.Null: return VisitNull((SqlNull)expr);
				case SqlExpressionType.Unary: return VisitUnary((SqlUnary)expr);
				case SqlExpressionType.Binary: return VisitBinary((SqlBinary)expr);
				case SqlExpressionType.Like: return VisitLike((SqlLike)expr);
				case SqlExpressionType.Between: return VisitBetween((SqlBetween)expr);
				case SqlExpressionType.In: return VisitIn((SqlIn)expr);
				case SqlExpressionType.Case: return VisitCase((SqlCase)expr);
				case SqlExpressionType.Exists: return VisitExists((SqlExists)expr);
				case SqlExpressionType.AggregateFunction: return VisitAggregateFunction((SqlAggregateFunction)expr);
				case SqlExpressionType.CoreFunction: return VisitCoreFunction((SqlCoreFunction)expr);
				case SqlExpressionType.OrderItem: return VisitOrderItem((OrderItem)expr);
				case SqlExpressionType.Limit: return VisitLimit((SqlLimit)expr);
				// Custom statements and the kinds without a case are copied whole by their own
				// Clone, and their children are not visited.
				default: return (SqlExpression)expr.Clone();
			}
		}

		/// <summary>
		/// A null list stays null rather than becoming empty, and the result has one entry per
		/// entry of the source. The cast throws InvalidCastException when an override returns a
		/// node of another class for a list item; a null item passes.
		/// </summary>
		private List<T> VisitList<T>(List<T> list) where T : SqlExpression
		{
			if (list == null)
				return null;
			List<T> result = new List<T>(list.Count);
			foreach (T item in list)
				result.Add((T)Visit(item));
			return result;
		}

		/// <summary>
		/// A select is built anew, so only the fields set here carry over, and a field added to
		/// SqlSelect must be copied here too.
		/// </summary>
		protected virtual SqlExpression VisitSelect(SqlSelect expr)
		{
			SqlSelect n = new SqlSelect();
			n.Alias = expr.Alias;
			n.Scoped = expr.Scoped;
			n.IsDistinct = expr.IsDistinct;
			n.Columns = VisitList(expr.Columns);
			// An override that returns a node that is not a SqlInput for From makes this cast
			// throw; the same holds for Limit and Returning below.
			n.From = (SqlInput)Visit(expr.From);
			n.Where = Visit(expr.Where);
			n.GroupBy = VisitList(expr.GroupBy);
			n.Having = Visit(expr.Having);
			n.OrderBy = VisitList(expr.OrderBy);
			n.Limit = (SqlLimit)Visit(expr.Limit);
			return n;
		}

		protected virtual SqlExpression VisitInsert(SqlInsert expr)
		{
			SqlInsert n = new SqlInsert();
			n.Table = (SqlTable)Visit(expr.Table);
			n.Columns = VisitList(expr.Columns);
			n.Values = VisitList(expr.Values);
			n.Returning = (SqlSelect)Visit(expr.Returning);
			return n;
		}

		protected virtual SqlExpression VisitUpdate(SqlUpdate expr)
		{
			SqlUpdate n = new SqlUpdate();
			n.Table = (SqlTable)Visit(expr.Table);
			n.Columns = VisitList(expr.Columns);
			n.Values = VisitList(expr.Values);
			n.Where = Visit(expr.Where);
			n.Returning = (SqlSelect)Visit(expr.Returning);
			return n;
		}

		protected virtual SqlExpression VisitDelete(SqlDelete expr)
		{
			SqlDelete n = new SqlDelete();
			n.Table = (SqlTable)Visit(expr.Table);
			n.Where = Visit(expr.Where);
			n.Returning = (SqlSelect)Visit(expr.Returning);
			return n;
		}

		/// <summary>
		/// Clone keeps the procedure's other fields; its copied arguments are then replaced by the
		/// visited ones.
		/// </summary>
		protected virtual SqlExpression VisitStoredProcedure(SqlStoredProcedure expr)
		{
			SqlStoredProcedure n = (SqlStoredProcedure)expr.Clone();
			n.Arguments = VisitList(expr.Arguments);
			return n;
		}

		protected virtual SqlExpression VisitUnion(SqlUnion expr)
		{
			SqlUnion n = new SqlUnion(expr.UnionType, (SqlInput)Visit(expr.Left), (SqlInput)Visit(expr.Right));
			n.Alias = expr.Alias;
			n.Scoped = expr.Scoped;
			return n;
		}

		protected virtual SqlExpression VisitTable(SqlTable expr) { return (SqlExpression)expr.Clone(); }

		protected virtual SqlExpression VisitJoin(SqlJoin expr)
		{
			SqlJoin n = new SqlJoin();
			n.Alias = expr.Alias;
			n.Scoped = expr.Scoped;
			n.JoinType = expr.JoinType;
			n.Left = (SqlInput)Visit(expr.Left);
			n.Right = (SqlInput)Visit(expr.Right);
			n.Condition = Visit(expr.Condition);
			return n;
		}

		/// <summary>
		/// The clone keeps the column's own fields, and only its expression is rebuilt.
		/// </summary>
		protected virtual SqlExpression VisitColumn(SqlColumn expr)
		{
			SqlColumn n = (SqlColumn)expr.Clone();
			n.Expression = Visit(expr.Expression);
			return n;
		}

		protected virtual SqlExpression VisitConstant(SqlConstant expr) { return (SqlExpression)expr.Clone(); }
		protected virtual SqlExpression VisitParameter(SqlParameter expr) { return (SqlExpression)expr.Clone(); }
		protected virtual SqlExpression VisitNull(SqlNull expr) { return new SqlNull(); }
		protected virtual SqlExpression VisitUnary(SqlUnary expr) { return new SqlUnary(expr.Operation, Visit(expr.Argument)); }
		protected virtual SqlExpression VisitBinary(SqlBinary expr) { return new SqlBinary(expr.Operation, Visit(expr.Left), Visit(expr.Right)); }
		protected virtual SqlExpression VisitLike(SqlLike expr) { return new SqlLike(Visit(expr.Argument), Visit(expr.Pattern), Visit(expr.Escape)); }
		protected virtual SqlExpression VisitBetween(SqlBetween expr) { return new SqlBetween(Visit(expr.Argument), Visit(expr.Begin), Visit(expr.End)); }
		protected virtual SqlExpression VisitIn(SqlIn expr) { return new SqlIn(Visit(expr.Argument), VisitList(expr.Expressions), Visit(expr.Subquery)); }

		/// <summary>
		/// VisitList keeps one entry per entry, so the visited When and Then lists still pair up by
		/// index.
		/// </summary>
		protected virtual SqlExpression VisitCase(SqlCase expr)
		{
			SqlCase n = new SqlCase();
			n.Input = Visit(expr.Input);
			n.When = VisitList(expr.When);
			n.Then = VisitList(expr.Then);
			n.Else = Visit(expr.Else);
			return n;
		}

		protected virtual SqlExpression VisitExists(SqlExists expr) { return new SqlExists(Visit(expr.Argument)); }

		protected virtual SqlExpression VisitAggregateFunction(SqlAggregateFunction expr)
		{
			SqlAggregateFunction n = new SqlAggregateFunction();
			n.AggregationType = expr.AggregationType;
			n.IsDistinct = expr.IsDistinct;
			n.Argument = Visit(expr.Argument);
			return n;
		}

		protected virtual SqlExpression VisitCoreFunction(SqlCoreFunction expr) { return new SqlCoreFunction(expr.Name, VisitList(expr.Arguments)); }
		protected virtual SqlExpression VisitOrderItem(OrderItem expr) { return new OrderItem(Visit(expr.Argument), expr.Ascending); }
		protected virtual SqlExpression VisitLimit(SqlLimit expr) { return new SqlLimit(Visit(expr.Count), Visit(expr.Offset)); }

		public virtual void Dispose()
		{
		}
	}

	internal abstract class SqlBlankTransformVisitor : SqlTransformVisitor
	{
	}

	// Rebuilds a tree node by node; a visit that gives null means "cannot be rewritten".
	internal abstract class SqlRewriter : IDisposable
	{
		/// <summary>
		/// Not virtual: only the kinds listed here reach a Visit* method. Insert, Update, Delete,
		/// StoredProcedure, Parameter and Custom are cloned whole, and their children are not
		/// rewritten.
		/// </summary>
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

		/// <summary>
		/// Select, Table and Column, like Join, Union, Case, Exists and CoreFunction below, are
		/// cloned without visiting their children. An override must descend into them itself for a
		/// rewrite to reach inside.
		/// </summary>
		internal virtual SqlExpression VisitSelect(SqlSelect select) { return (SqlExpression)select.Clone(); }
		internal virtual SqlExpression VisitTable(SqlTable table) { return (SqlExpression)table.Clone(); }
		internal virtual SqlExpression VisitColumn(SqlColumn column) { return (SqlExpression)column.Clone(); }

		/// <summary>
		/// A child that visits to null is stored as a null child, not passed up. An override that
		/// treats null as failure must check each child.
		/// </summary>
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

		/// <summary>
		/// Null Expressions stays null, which keeps an IN over a subquery apart from an IN with an
		/// empty value list.
		/// </summary>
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
		/// <summary>
		/// Stays Unknown, the zero value, when a parameter is made without a type.
		/// </summary>
		internal SqlDataType ParameterType;

		internal SqlParameter(string name, SqlDataType type)
			: this(name)
		{
			ParameterType = type;
		}
	}
}
