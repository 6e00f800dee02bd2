/*
 * Walks a statement's WHERE clause with a visitor that returns null for any part it cannot accept.
 * When the whole clause is accepted, the clause is replaced with its first Id equality. Accepted
 * parts are AND, column = constant or parameter, IS NULL on a column, columns, constants and
 * parameters; every other node type is rejected. The statement is modified in place and returned.
 */
namespace Devart.Data.Salesforce
{
	using Devart.Data.Expressions;

	/// <summary>
	/// Replaces the WHERE clause of a statement with its equality condition on the object's Id field
	/// when the clause is a simple conjunction of comparisons.
	/// </summary>
	internal static class IdFilterRewriter
	{
		internal static SqlExpression RewriteForObject(SqlExpression statement, IObjectInfo table)
		{
			using (IdFilterVisitor visitor = new IdFilterVisitor(table))
			{
				return visitor.Visit(statement);
			}
		}

		private sealed class IdFilterVisitor : SqlTransformVisitor
		{
			private IObjectInfo table;
			/// <summary>
			/// First Id equality found, in left-to-right order. It is never replaced once set, so
			/// one visitor serves a single statement.
			/// </summary>
			private SqlBinary outerId;

			public IdFilterVisitor(IObjectInfo table)
			{
				this.table = table;
			}

			internal override SqlExpression Visit(SqlExpression expression)
			{
				switch (expression.Type)
				{
					// WHERE Id = :p AND Name = 'x' becomes WHERE Id = :p. WHERE Id = :p OR Name =
					// 'x' is left as is because OR is rejected, and so is an accepted clause with
					// no Id equality.
					case SqlExpressionType.Update:
						SqlUpdate update = (SqlUpdate)expression;
						if (update.Where != null && Visit(update.Where) != null && this.outerId != null)
							update.Where = this.outerId;
						return update;

					case SqlExpressionType.Delete:
						SqlDelete delete = (SqlDelete)expression;
						if (delete.Where != null && Visit(delete.Where) != null && this.outerId != null)
							delete.Where = this.outerId;
						return delete;

					case SqlExpressionType.Select:
						SqlSelect select = (SqlSelect)expression;
						if (select.Where != null && Visit(select.Where) != null && this.outerId != null)
							select.Where = this.outerId;
						return select;
				}

				return base.Visit(expression);
			}

			protected override SqlExpression VisitBinary(SqlBinary binary)
			{
				// Both sides are visited before the operator is checked, so a rejected operand
				// rejects the whole comparison and any AND above it.
				SqlExpression left = Visit(binary.Left);
				SqlExpression right = Visit(binary.Right);

				if (left == null || right == null)
					return null;

				switch (binary.Operation)
				{
					case BinaryOperation.And:
						break;
					case BinaryOperation.Equals:
						if (left.Type != SqlExpressionType.Column || (right.Type != SqlExpressionType.Constant && right.Type != SqlExpressionType.Parameter))
							return null;
						// An equality on a non-Id column is accepted but not kept, so it is
						// dropped when the WHERE is replaced.
						if (table.GetField(((SqlColumn)left).Name).IsID && this.outerId == null)
							this.outerId = new SqlBinary(BinaryOperation.Equals, left, right);
						break;
					default:
						return null;
				}

				return binary;
			}

			protected override SqlExpression VisitUnary(SqlUnary unary)
			{
				SqlExpression arg = Visit(unary.Argument);

				// Only IS NULL applied directly to a column is accepted.
				if (arg == null || arg.Type != SqlExpressionType.Column || unary.Operation != UnaryOperation.IsNull)
					return null;

				return unary;
			}

			protected override SqlExpression VisitColumn(SqlColumn column)
			{
				return column;
			}

			protected override SqlExpression VisitConstant(SqlConstant constant)
			{
				return constant;
			}

			protected override SqlExpression VisitParameter(SqlParameter parameter)
			{
				return parameter;
			}

			protected override SqlExpression VisitCoreFunction(SqlCoreFunction function)
			{
				return null;
			}

			/// <summary>
			/// A NULL literal is rejected, so any comparison with NULL rejects the clause.
			/// </summary>
			protected override SqlExpression VisitNull(SqlNull @null)
			{
				return null;
			}

			protected override SqlExpression VisitJoin(SqlJoin join)
			{
				return null;
			}

			protected override SqlExpression VisitSelect(SqlSelect select)
			{
				return null;
			}

			protected override SqlExpression VisitTable(SqlTable table)
			{
				return null;
			}

			protected override SqlExpression VisitUnion(SqlUnion union)
			{
				return null;
			}

			protected override SqlExpression VisitExists(SqlExists exists)
			{
				return null;
			}

			protected override SqlExpression VisitAggregateFunction(SqlAggregateFunction function)
			{
				return null;
			}

			protected override SqlExpression VisitLimit(SqlLimit limit)
			{
				return null;
			}

			protected override SqlExpression VisitLike(SqlLike like)
			{
				return null;
			}

			protected override SqlExpression VisitBetween(SqlBetween between)
			{
				return null;
			}

			protected override SqlExpression VisitIn(SqlIn @in)
			{
				return null;
			}

			protected override SqlExpression VisitCase(SqlCase @case)
			{
				return null;
			}
		}
	}
}
