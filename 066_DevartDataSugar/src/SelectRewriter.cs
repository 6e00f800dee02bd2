/*
 * Converts a parsed SELECT into a simpler copy that reads one plain table, with listed columns,
 * simple filters and column ordering, and returns null when any part falls outside that set.
 * FlatSelectRewriter walks the tree; each visitor either builds a fresh node or returns null, and
 * a null anywhere propagates up so the whole rewrite fails. VisitSelect looks up the table in the
 * schema before visiting WHERE, because the predicate visitors read column info through the shared
 * table field. RewriteSelect can retry once without WHERE, calling Reset between attempts so table
 * and hasOr start clean.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Data.SqlTypes;
using System.Data.Common;

using System.Diagnostics.CodeAnalysis;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;

using System.Linq;

using Devart.Connectivity;

using Devart.Data.Expressions;

namespace Devart.Data.Sugar
{
	internal static class SelectRewriter
	{
		/// <summary>
		/// Returns the rewritten select or null. With dropWhereIfNeeded false there is a single
		/// attempt on any FROM. With it true, only a plain-table FROM is tried, and the loop runs
		/// at most twice: the second pass starts with Where null, so it ends either in success or
		/// at the break.
		/// </summary>
		internal static SqlSelect RewriteSelect(Devart.Connectivity.NamedTableSchema schema, SqlSelect select, bool dropWhereIfNeeded)
		{
			if (!dropWhereIfNeeded)
			{
				using (SelectRewriter.FlatSelectRewriter rewriter = new SelectRewriter.FlatSelectRewriter(schema))
				{
					return (SqlSelect)select.Accept(rewriter);
				}
			}
			if (select.From.Type == SqlNodeType.Table)
			{
				// The retry sets Where to null, so that change is made on the object returned by
				// Clone rather than on the argument.
				SqlSelect sqlSelect = (SqlSelect)select.Clone();
				using (SelectRewriter.FlatSelectRewriter rewriter = new SelectRewriter.FlatSelectRewriter(schema))
				{
					while (true)
					{
						SqlSelect sqlSelect2 = (SqlSelect)sqlSelect.Accept(rewriter);
						if (sqlSelect2 != null)
						{
							return sqlSelect2;
						}
						// Dropping the filter cannot help when there is none, when Limit is set
						// (VisitSelect rejects that regardless of WHERE), or when a column is an
						// expression, so the loop stops and null is returned.
						if (sqlSelect.Where == null || sqlSelect.Limit != null || (sqlSelect.Columns != null && sqlSelect.Columns.Exists(c => c.IsExpression)))
						{
							break;
						}
						sqlSelect.Where = null;
						// Clears the table info and the OR flag left by the failed pass, so a
						// filter that is now gone cannot tighten the checks in the next pass.
						rewriter.Reset();
					}
				}
			}
			return null;
		}

		private sealed class FlatSelectRewriter : SqlRewriter
		{
			private Devart.Connectivity.NamedTableSchema schema;

			/// <summary>
			/// Table info looked up in VisitSelect; the predicate visitors read column metadata
			/// from it, so it must be set before WHERE is visited.
			/// </summary>
			private SqlInfoTable table;

			/// <summary>
			/// Set when any OR node is visited and kept until Reset, so every column comparison
			/// visited afterwards in the same pass gets the stricter OR checks.
			/// </summary>
			private bool hasOr;

			internal FlatSelectRewriter(Devart.Connectivity.NamedTableSchema schema)
			{
				this.schema = schema;
			}

			internal void Reset()
			{
				this.table = null;
				this.hasOr = false;
			}

			/// <summary>
			/// Drops the references to the schema and the table info.
			/// </summary>
			public override void ReleaseState()
			{
				this.schema = null;
				this.table = null;
			}

			public override SqlNode VisitSelect(SqlSelect select)
			{
				// Only a plain projection with optional filter and ordering is accepted: no
				// columns, LIMIT, GROUP BY, HAVING, DISTINCT or a scoped select each reject the
				// whole statement.
				if (select.Columns == null || select.Columns.Count < 1)
				{
					return null;
				}
				if (select.Limit != null)
				{
					return null;
				}
				if (select.GroupBy != null)
				{
					return null;
				}
				if (select.Having != null)
				{
					return null;
				}
				if (select.IsDistinct)
				{
					return null;
				}
				if (select.Scoped)
				{
					return null;
				}
				SqlSelect sqlSelect = new SqlSelect();
				sqlSelect.From = (base.Visit(select.From) as SqlTable);
				if (sqlSelect.From == null)
				{
					return null;
				}
				// Must come before the column, WHERE and ORDER BY visits, which look up column
				// info through this.table.
				this.table = this.schema.FindTable(((SqlTable)sqlSelect.From).Name);
				if (!this.table.IsSelectable())
				{
					return null;
				}
				for (int i = 0; i < select.Columns.Count; i++)
				{
					SqlColumn sqlColumn = select.Columns[i];
					sqlColumn = (base.Visit(sqlColumn) as SqlColumn);
					if (sqlColumn == null)
					{
						return null;
					}
					sqlSelect.AddColumn(sqlColumn);
				}
				if (select.Where != null)
				{
					sqlSelect.Where = base.Visit(select.Where);
					if (sqlSelect.Where == null)
					{
						return null;
					}
				}
				if (select.OrderBy != null)
				{
					// An ORDER BY list that is present but empty is rejected rather than dropped.
					if (select.OrderBy.Count < 1)
					{
						return null;
					}
					foreach (OrderItem current in select.OrderBy)
					{
						SqlNode sqlNode = base.Visit(current);
						if (sqlNode == null)
						{
							return null;
						}
						// VisitOrderItem returns only the column, so the sort direction is
						// reattached here from the source item.
						sqlSelect.AddOrderBy(sqlNode, current.Ascending);
					}
				}
				return sqlSelect;
			}

			public override SqlNode VisitTable(SqlTable sqlTable)
			{
				// Only a plain table passes; any other FROM source makes VisitSelect return null.
				if (sqlTable.Type != SqlNodeType.Table)
				{
					return null;
				}
				return new SqlTable
				{
					Name = sqlTable.Name,
					Alias = sqlTable.Alias
				};
			}

			public override SqlNode VisitColumnRef(SqlColumn column)
			{
				if (column.IsExpression)
				{
					return null;
				}
				return (SqlColumn) base.VisitColumn(column);
			}

			public override SqlNode VisitOrderItem(OrderItem item)
			{
				if (item.Argument.Type != SqlNodeType.Column)
				{
					return null;
				}
				return base.Visit(item.Argument);
			}

			public override SqlNode VisitConstant(SqlConstant constant)
			{
				return new SqlConstant
				{
					Value = constant.Value,
					ValueType = constant.ValueType
				};
			}

			public override SqlNode VisitNull(SqlNull sqlNull)
			{
				return (SqlNull) sqlNull.Clone();
			}

			/// <summary>
			/// Builds a comparison with the column on the left. Arithmetic is rejected. The
			/// operands must pair up as two members of the property/parameter/method/function
			/// group, as a filterable column against a constant, null or bitwise node, or as that
			/// pair reversed; anything else returns null.
			/// </summary>
			public override SqlNode VisitBinary(SqlBinary binary)
			{
				if (binary.IsArithmetic)
				{
					return null;
				}
				if (binary.Operation == BinaryOperation.Or)
				{
					this.hasOr = true;
				}
				SqlNodeType type = binary.Left.Type;
				SqlNodeType type2 = binary.Right.Type;
				BinaryOperation operation = binary.Operation;
				SqlNode sqlNode;
				SqlNode sqlNode2;
				switch (type)
				{
				case SqlNodeType.Property:
				case SqlNodeType.Parameter:
				case SqlNodeType.Method:
				case SqlNodeType.Function:
					if (type2 != SqlNodeType.Property && type2 != SqlNodeType.Parameter && type2 != SqlNodeType.Method && type2 != SqlNodeType.Function)
					{
						return null;
					}
					sqlNode = this.Visit(binary.Left);
					sqlNode2 = this.Visit(binary.Right);
					if (sqlNode == null || sqlNode2 == null)
					{
						return null;
					}
					break;
				case SqlNodeType.Column:
					if (!this.table.GetColumn(((SqlColumn)binary.Left).Name).IsFilterable())
					{
						return null;
					}
					switch (type2)
					{
					case SqlNodeType.Constant:
					case SqlNodeType.Null:
					case SqlNodeType.Bitwise:
						break;
					default:
						return null;
					}
					// An operation counts as supported when it is declared at or before
					// GreaterThanOrEqual in the enum.
					if (!FlatSelectRewriter.IsSupportedOperation(binary.Operation))
					{
						return null;
					}
					// Inside an OR, comparisons on key columns are rejected, and a decimal column
					// accepts only a whole-number constant. For example, "12.5" parses to 12.5,
					// whose ceiling 13 differs, so it fails; "12" gives 12 and passes.
					if (this.hasOr)
					{
						SqlColumn sqlColumn = (SqlColumn)binary.Left;
						SqlColumnInfo column = this.table.GetColumn(sqlColumn.Name);
						if (column.IsKeyColumn())
						{
							return null;
						}
						if (column != null && column.GetDbType() == DbType.Decimal)
						{
							try
							{
								decimal d;
								if (((SqlConstant)binary.Right).Value is string)
								{
									// Strings are parsed with the invariant culture, so the
									// decimal point is '.'. Any exception from the cast, the parse
									// or the conversion rejects the comparison.
									d = decimal.Parse((string)((SqlConstant)binary.Right).Value, System.Globalization.CultureInfo.InvariantCulture);
								}
								else
								{
									d = Convert.ToDecimal(((SqlConstant)binary.Right).Value);
								}
								if (decimal.Ceiling(d) != d)
								{
									return null;
								}
							}
							catch
							{
								return null;
							}
						}
					}
					sqlNode = this.Visit(binary.Left);
					if (sqlNode == null)
					{
						return null;
					}
					sqlNode2 = this.Visit(binary.Right);
					if (sqlNode2 == null)
					{
						return null;
					}
					break;
				case SqlNodeType.Constant:
				case SqlNodeType.Null:
				case SqlNodeType.Bitwise:
					// A constant on the left is swapped to the right, so the column is always the
					// left operand. The operator is mirrored to match.
					if (type2 != SqlNodeType.Column)
					{
						return null;
					}
					operation = FlatSelectRewriter.Mirror(binary.Operation);
					// The recursive call runs the column-side checks on the swapped form. Its
					// result is discarded and the operands are rebuilt below, so 5 < Age is
					// checked and emitted as Age > 5.
					if (this.VisitBinary(new SqlBinary { Operation = operation, Left = binary.Right, Right = binary.Left }) == null)
					{
						return null;
					}
					sqlNode = this.Visit(binary.Right);
					if (sqlNode == null)
					{
						return null;
					}
					sqlNode2 = this.Visit(binary.Left);
					if (sqlNode2 == null)
					{
						return null;
					}
					break;
				default:
					return null;
				}
				return new SqlBinary
				{
					Operation = operation,
					Left = sqlNode,
					Right = sqlNode2
				};
			}

			private static bool IsSupportedOperation(BinaryOperation operation)
			{
				return operation <= BinaryOperation.GreaterThanOrEqual;
			}

			/// <summary>
			/// Swaps the direction of the four ordering comparisons and returns any other operation
			/// unchanged.
			/// </summary>
			private static BinaryOperation Mirror(BinaryOperation operation)
			{
				switch (operation)
				{
				case BinaryOperation.LessThan:
					return BinaryOperation.GreaterThan;
				case BinaryOperation.GreaterThan:
					return BinaryOperation.LessThan;
				case BinaryOperation.LessThanOrEqual:
					return BinaryOperation.GreaterThanOrEqual;
				case BinaryOperation.GreaterThanOrEqual:
					return BinaryOperation.LessThanOrEqual;
				default:
					return operation;
				}
			}

			public override SqlNode VisitLike(SqlLike like)
			{
				// Keeps only a filterable column matched against a constant pattern with no
				// ESCAPE; columns whose native type is 13, 14 or 15 are also rejected. The rebuilt
				// node carries no escape.
				if (like.Escape != null)
				{
					return null;
				}
				if (like.Argument.Type != SqlNodeType.Column)
				{
					return null;
				}
				if (like.Pattern.Type != SqlNodeType.Constant)
				{
					return null;
				}
				SqlColumn sqlColumn = base.Visit(like.Argument) as SqlColumn;
				if (sqlColumn == null)
				{
					return null;
				}
				if (sqlColumn.IsExpression)
				{
					return null;
				}
				SqlColumnInfo column = this.table.GetColumn(sqlColumn.Name);
				if (!column.IsFilterable() || column.GetNativeType() == 13 || column.GetNativeType() == 14 || column.GetNativeType() == 15)
				{
					return null;
				}
				SqlNode sqlNode = base.Visit(like.Pattern);
				if (sqlNode == null)
				{
					return null;
				}
				return new SqlLike
				{
					Argument = sqlColumn,
					Pattern = sqlNode
				};
			}

			public override SqlNode VisitUnary(SqlUnary unary)
			{
				SqlNode sqlNode = null;
				// NOT is kept only over a function; any other operation needs a filterable column
				// argument. Any other argument type leaves sqlNode null, and the unary is
				// rejected.
				if (unary.Operation == UnaryOperation.Not)
				{
					SqlNodeType type = unary.Argument.Type;
					if (type == SqlNodeType.Function)
					{
						sqlNode = base.Visit(unary.Argument);
					}
					else
					{
						return null;
					}
				}
				else if (unary.Argument.Type == SqlNodeType.Column)
				{
					if (!this.table.GetColumn(((SqlColumn)unary.Argument).Name).IsFilterable())
					{
						return null;
					}
					sqlNode = base.Visit(unary.Argument);
				}
				if (sqlNode == null)
				{
					return null;
				}
				return new SqlUnary
				{
					Argument = sqlNode,
					Operation = unary.Operation
				};
			}

			public override SqlNode VisitIn(SqlIn sqlIn)
			{
				// Only a value list on a filterable column is kept. A subquery, an empty list or a
				// missing argument is rejected, and one rejected value rejects the whole IN.
				if (sqlIn.IsSubquery || sqlIn.Expressions == null || sqlIn.Expressions.Count == 0 || sqlIn.Argument == null)
				{
					return null;
				}
				SqlColumn sqlColumn = base.Visit(sqlIn.Argument) as SqlColumn;
				if (sqlColumn == null)
				{
					return null;
				}
				if (!this.table.GetColumn(sqlColumn.Name).IsFilterable())
				{
					return null;
				}
				List<SqlNode> list = new List<SqlNode>(sqlIn.Expressions.Count);
				foreach (SqlNode expression in sqlIn.Expressions)
				{
					SqlNode sqlNode = base.Visit(expression);
					if (sqlNode == null)
					{
						return null;
					}
					list.Add(sqlNode);
				}
				return new SqlIn(sqlColumn, list, null);
			}

			/// <summary>
			/// These constructs are never rewritten; meeting any of them makes the whole select
			/// rewrite return null.
			/// </summary>
			public override SqlNode VisitBetween(SqlBetween between)
			{
				return null;
			}

			public override SqlNode VisitJoin(SqlJoin join)
			{
				return null;
			}

			public override SqlNode VisitUnion(SqlUnion union)
			{
				return null;
			}

			public override SqlNode VisitCase(SqlCase sqlCase)
			{
				return null;
			}

			public override SqlNode VisitExists(SqlExists exists)
			{
				return null;
			}

			public override SqlNode VisitAggregate(SqlAggregateFunction aggregate)
			{
				return null;
			}

			public override SqlNode VisitLimit(SqlLimit limit)
			{
				return null;
			}
		}
	}
}
