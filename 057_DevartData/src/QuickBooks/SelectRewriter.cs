/*
 * Decides whether a SELECT can be handed to the service's own query language by copying its tree
 * through QueryPushdownRewriter. Each visit returns null for any construct the service cannot run,
 * and that null rises to the top so the whole select is refused. VisitSelect resolves the table
 * first, and the column, ORDER BY, LIKE, comparison and unary checks all read it; a flag marks
 * when the WHERE clause is being visited. In extended mode a refused select is retried once with
 * its WHERE removed, and Reset clears the per-attempt state between the two tries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Devart.Data.Common;
using Devart.Data.Expressions;

namespace Devart.Data.QuickBooks
{
	static class SelectRewriter
	{
		internal static SqlSelect RewriteSelect(SchemaProvider provider, SqlSelect select, bool extended)
		{
			// In non-extended mode the rewriter result is returned as is, so null means the select
			// cannot be pushed down.
			if (!extended)
				using (var rewriter = new QueryPushdownRewriter(provider))
					return (SqlSelect)select.Accept(rewriter);
			else
			{
				if (select.From.Type == SqlNodeType.Table)
				{
					// try to extract core query and pushdown
					var subSelect = (SqlSelect)select.Clone();
					using (var rewriter = new QueryPushdownRewriter(provider))
					{
						// This loop makes at most two attempts: after WHERE is cleared, a second
						// failure hits the Where == null break. Example: a WHERE using LIKE with
						// ESCAPE is refused, and the bare SELECT without it is then tried.
						while (true)
						{
							var result = (SqlSelect)subSelect.Accept(rewriter);
							if (result != null)
								return result;
							// WHERE is kept when there is a LIMIT or an expression column, because
							// applying a limit or COUNT(*) to unfiltered rows would give different
							// rows or counts.
							if (subSelect.Where == null || subSelect.Limit != null || HasExpressionColumn(subSelect))
								break;
							subSelect.Where = null;
							rewriter.Reset();
						}
					}
				}

				return null;
			}
		}

		private static bool HasExpressionColumn(SqlSelect select)
		{
			if (select.Columns == null)
				return false;
			for (var i = 0; i < select.Columns.Count; i++)
				if (select.Columns[i].IsExpression)
					return true;
			return false;
		}
		
		sealed class QueryPushdownRewriter : SqlRewriter
		{
			private SchemaProvider provider;
			private ProviderSettings table;
			private bool hasAggregate;
			private bool rewriteWhere;
			private bool hasActive;
			/// <summary>
			/// Counts the AND operators seen in the WHERE clause; VisitSelect combines it with
			/// hasActive.
			/// </summary>
			private int nestedIns;
			
			internal QueryPushdownRewriter(SchemaProvider provider)
			{
				this.provider = provider;
			}

			internal void Reset()
			{
				table = null;
				hasAggregate = false;
				rewriteWhere = false;
				hasActive = false;
				nestedIns = 0;
			}
			
			public override void Dispose()
			{
				provider = null;
				table = null;
			}

			internal override SqlNode VisitSelect(SqlSelect select)
			{
				if (select.Columns == null || select.Columns.Count < 1)
					return null;
				if (select.GroupBy != null)
					return null;
				if (select.Having != null)
					return null;
				if (select.IsDistinct)
					return null;
				if (select.Scoped)
					return null;
				if (select.From.Type != SqlNodeType.Table)
					return null;

				var result = new SqlSelect();
				result.From = Visit(select.From) as SqlTable;
				if (result.From == null)
					return null;

				table = (ProviderSettings)provider.GetTable(((SqlTable)result.From).Name);

				// try to rewrite columns
				for (var i = 0; i < select.Columns.Count; i++)
				{
					var column = select.Columns[i];
					column = Visit(column) as SqlColumn;
					if (column == null)
						return null;
					result.AddColumn(column);
				}

				// COUNT(*) can be pushed down only as the sole selected column.
				if (select.Columns.Count > 1 && hasAggregate)
					return null;

				if (select.Where != null && select.OrderBy != null)
					return null;

				// Local tables accept only a plain column list with no filter, ordering, limit or
				// aggregate.
				if (table.IsLocal())
				{
					if (select.Where != null || select.OrderBy != null || select.Limit != null || hasAggregate)
						return null;
				}

				// try to rewrite WHERE
				if (select.Where != null)
				{
					// While this flag is set, VisitColumn also requires each referenced column to
					// have HasDefault and not to be of JSON kind.
					rewriteWhere = true;
					result.Where = Visit(select.Where);
					rewriteWhere = false;
					if (result.Where == null)
						return null;

					// A WHERE that mentions the Active column is refused once any AND appears in
					// it.
					if (hasActive && nestedIns > 0)
						return null;
				}

				// try to rewrite ORDER BY
				if (select.OrderBy != null)
				{
					if (select.OrderBy.Count < 1)
						return null;

					foreach (var item in select.OrderBy)
					{
						var orderBy = (OrderItem)Visit(item);
						if (orderBy == null)
							return null;
						result.AddOrderBy(orderBy.Argument, orderBy.Ascending);
					}
				}

				// try to rewrite LIMIT
				if (select.Limit != null)
				{
					var limit = Visit(select.Limit) as SqlLimit;
					if (limit == null)
						return null;
					result.Limit = limit;
				}

				return result;
			}

			internal override SqlNode VisitTable(SqlTable table)
			{
				// do not pushdown user-defined queries
				if (table.IsDefiningQuery)
					return null;
				return base.VisitTable(table);
			}

			internal override SqlNode VisitColumn(SqlColumn column)
			{
				var result = new SqlColumn();
				result.Name = column.Name;
				result.Alias = column.Alias;
				result.TableName = column.TableName;
				result.OwnerAlias = column.OwnerAlias;
				result.ColumnType = column.ColumnType;

				if (rewriteWhere)
				{
					// The lookup uses the table resolved in VisitSelect, so columns are visited
					// only after that table is set.
					var queryColumn = table.GetColumn(column.Name);

					if (queryColumn.CloudColumnName == "Active")
						hasActive = true;

					if (!queryColumn.HasDefault)
						return null;

					if (queryColumn.Kind == ColumnKind.Json)
						return null;
				}

				// Only COUNT(*) survives as an expression column; any other expression refuses the
				// select.
				if (column.IsExpression)
				{
					var aggregate = Visit(column.Expression) as SqlAggregateFunction;
					if (aggregate != null)
					{
						hasAggregate = true;
						result.Expression = aggregate;
					}
					else
						// unknown type of expression
						return null;
				}

				return result;
			}

			internal override SqlNode VisitAggregateFunction(SqlAggregateFunction aggregate)
			{
				// Only COUNT with a star argument is accepted; COUNT(col) and other aggregates
				// return null.
				if (aggregate.AggregationType != SqlAggregationType.Count)
					return null;
				var result = (SqlAggregateFunction)base.VisitAggregateFunction(aggregate);

				var column = result.Argument as SqlColumn;
				if (column == null || !column.IsStar)
					return null;
				
				return result;
			}

			internal override SqlNode VisitOrderItem(OrderItem item)
			{
				// Only a plain column whose AllowSorting is set can be used for ordering;
				// expressions are refused.
				if (item.Argument.Type != SqlNodeType.Column)
					return null;
				
				var queryColumn = table.GetColumn(((SqlColumn)item.Argument).Name);
				if (!queryColumn.AllowSorting)
					return null;

				var result = new OrderItem(Visit(item.Argument), item.Ascending);
				if (result.Argument == null)
					return null;
				return result;
			}

			internal override SqlNode VisitLimit(SqlLimit limit)
			{
				// A LIMIT count must be a literal constant, so parameterised or computed counts
				// are not pushed down.
				if ((limit.Count == null) || (limit.Count.Type != SqlNodeType.Constant))
					return null;
				if ((limit.Offset != null) && (limit.Count.Type != SqlNodeType.Constant))
					return null;
				
				var result = (SqlLimit)base.VisitLimit(limit);
				if ((result.Count == null))
					return null;
				if ((limit.Offset != null) && (result.Offset == null))
					return null;

				return result;
			}

			internal override SqlNode VisitLike(SqlLike like)
			{
				// LIKE needs a column on the left, a constant or parameter pattern, no ESCAPE, and
				// a column without IsLikeRestricted.
				if (like.Argument.Type != SqlNodeType.Column)
					return null;
				if ((like.Pattern.Type != SqlNodeType.Constant) && (like.Pattern.Type != SqlNodeType.Parameter))
					return null;
				if (like.Escape != null)
					return null;

				var queryColumn = table.GetColumn(((SqlColumn)like.Argument).Name);
				if (queryColumn.IsLikeRestricted)
					return null;

				var result = (SqlLike)base.VisitLike(like);
				if ((result.Argument == null) || (result.Pattern == null))
					return null;
				return result;
			}

			internal override SqlNode VisitIn(SqlIn sqlIn)
			{
				// IN is accepted only as a column tested against a non-empty list made only of
				// constants or parameters.
				if (sqlIn.IsSubquery)
					return null;

				if (sqlIn.Argument == null)
					return null;

				if (sqlIn.Argument.Type != SqlNodeType.Column)
					return null;
				
				if (sqlIn.Expressions == null || sqlIn.Expressions.Count < 1)
					return null;

				var result = new SqlIn();

				result.Argument = Visit(sqlIn.Argument);
				if (result.Argument == null)
					return null;

				result.Expressions = new List<SqlNode>(sqlIn.Expressions.Count);
				foreach (var itemIn in sqlIn.Expressions)
				{
					if ((itemIn == null) || ((itemIn.Type != SqlNodeType.Constant) && (itemIn.Type != SqlNodeType.Parameter)))
						return null;
					
					var item = Visit(itemIn);
					if (item == null)
						return null;
					
					result.Expressions.Add(item);
				}
				
				return result;
			}
			
			internal override SqlNode VisitBinary(SqlBinary binary)
			{
				// Both sides are visited first, so in WHERE a left-hand column already went
				// through VisitColumn's checks before the operator is examined.
				var left = Visit(binary.Left);
				var right = Visit(binary.Right);
				var operation = binary.Operation;

				if ((left == null) || (right == null))
					return null;

				switch (operation)
				{
					case BinaryOperation.LogicalAnd:
						nestedIns++;
						break;

					case BinaryOperation.Equal:
					case BinaryOperation.NotEqual:
					case BinaryOperation.GreaterOrEqual:
					case BinaryOperation.Less:
					case BinaryOperation.Greater:
					case BinaryOperation.LessOrEqual:
						{
							// The column must be on the left: "Amount > 5" is kept, but "5 <
							// Amount" is refused.
							if (left.Type != SqlNodeType.Column)
								return null;

							if (right.Type != SqlNodeType.Constant && right.Type != SqlNodeType.Parameter)
								return null;

							var queryColumn = table.GetColumn(((SqlColumn)left).Name);

							// rewrite "Active = value" as "Active IN (true, false) AND Active <> NOT value"
							if (operation == BinaryOperation.Equal && queryColumn.CloudColumnName == "Active" && right.Type == SqlNodeType.Constant)
							{
								var _in = new SqlIn();
								_in.Argument = left;
								_in.Expressions = new List<SqlNode>();
								_in.Expressions.Add(new SqlConstant(true));
								_in.Expressions.Add(new SqlConstant(false));

								var _notEqual = new SqlBinary()
								{
									Operation = BinaryOperation.NotEqual,
									Left = left,
								};
								((SqlConstant)right).Value = !Convert.ToBoolean(((SqlConstant)right).Value);
								_notEqual.Right = right;

								return new SqlBinary()
								{
									Operation = BinaryOperation.LogicalAnd,
									Left = _in,
									Right = _notEqual,
								};
							}
							// Example: "Name = 'x'" on a primitive column with SupportsLike
							// becomes "(Name = 'x') AND Otherwise(Name)".
							if (queryColumn.Kind == ColumnKind.Primitive && queryColumn.SupportsLike)
							{
								var _or = new SqlBinary();
								_or.Operation = binary.Operation;
								_or.Left = left;
								_or.Right = right;

								var _isErrNull = new SqlUnary(UnaryOperation.Otherwise, left);

								return new SqlBinary()
								{
									Operation = BinaryOperation.LogicalAnd,
									Left = _or,
									Right = _isErrNull,
								};
							}
							// On other columns, equality is allowed only for strings, and boolean
							// columns allow only = and <>, so "Amount = 5" on a number is refused
							// while "Amount > 5" is kept.
							if (operation == BinaryOperation.Equal && queryColumn.DbType != System.Data.DbType.String)
								return null;
							if (operation != BinaryOperation.Equal && operation != BinaryOperation.NotEqual && queryColumn.DbType == System.Data.DbType.Boolean)
								return null;
						}
						break;

					default:
						// OR and every other operator refuse the select.
						return null;
				}

				return new SqlBinary()
				{
					Operation = operation,
					Left = left,
					Right = right,
				};
			}

			internal override SqlNode VisitUnary(SqlUnary unary)
			{
				// Only Otherwise and Not are allowed, and only directly on a string column that is
				// not of Object kind.
				if (unary.Operation != UnaryOperation.Otherwise && unary.Operation != UnaryOperation.Not)
					return null;

				if (unary.Argument.Type != SqlNodeType.Column)
					return null;

				// do not rewrite unacceptable expressions
				var result = (SqlUnary)base.VisitUnary(unary);
				if (result.Argument == null)
					return null;

				var queryColumn = table.GetColumn(((SqlColumn)result.Argument).Name);

				if (queryColumn.DbType != System.Data.DbType.String)
					return null;

				if (queryColumn.Kind == ColumnKind.Object)
					return null;

				return result;
			}

			internal override SqlNode VisitBetween(SqlBetween between)
			{
				// qbql doesn't support "BETWEEN" expression
				return null;
			}

			/// <summary>
			/// Joins, unions, CASE, EXISTS and core functions anywhere in the tree refuse the whole
			/// select, since their null rises to VisitSelect.
			/// </summary>
			internal override SqlNode VisitJoin(SqlJoin join)
			{
				return null;
			}

			internal override SqlNode VisitUnion(SqlUnion union)
			{
				return null;
			}

			internal override SqlNode VisitCase(SqlCase _case)
			{
				return null;
			}

			internal override SqlNode VisitExists(SqlExists exists)
			{
				return null;
			}

			internal override SqlNode VisitCoreFunction(SqlCoreFunction function)
			{
				return null;
			}
		}
	}
}
