/*
 * Turns a Devart expression tree into query text by walking it with a visitor that appends each
 * node to one StringBuilder. ToSql builds a fresh writer per call, visits the root and returns the
 * text. The overload with parameters lets parameter nodes become positional placeholders, while
 * the other turns any parameter node into an error. Select clauses are written in a fixed order,
 * and operands of unary and binary nodes are bracketed unless they are simple. Constants are
 * formatted through SchemaHelper or the invariant culture, and unsupported aggregates and
 * operators throw NotSupportedException.
 */
using System.Collections.Generic;

namespace Devart.Data.Salesforce
{
	internal static class SqlTranslator
	{
		internal static string ToSql(Devart.Data.Expressions.SqlExpression expression, ParameterInfo[] parameters)
		{
			SqlTranslator.SqlWriter writer = new SqlTranslator.SqlWriter(parameters);
			writer.Visit(expression);
			return writer.GetSql();
		}

		internal static string ToSql(Devart.Data.Expressions.SqlExpression expression)
		{
			SqlTranslator.SqlWriter writer = new SqlTranslator.SqlWriter(null);
			writer.Visit(expression);
			return writer.GetSql();
		}

		private sealed class SqlWriter : Devart.Data.Expressions.SqlBlankVisitor
		{
			private System.Text.StringBuilder builder;

			/// <summary>
			/// Maps each upper-cased parameter name to its position in the array given to the
			/// constructor, and is null when no array was given; Add throws ArgumentException if
			/// two names differ only in case.
			/// </summary>
			private Dictionary<string, int> parameterIndexes;

			internal SqlWriter(ParameterInfo[] parameters)
			{
				this.builder = new System.Text.StringBuilder();
				if (parameters != null)
				{
					this.parameterIndexes = new Dictionary<string, int>();
					for (int i = 0; i < parameters.Length; i++)
					{
						this.parameterIndexes.Add(parameters[i].Name.ToUpper(), i);
					}
				}
			}

			internal string GetSql()
			{
				return this.builder.ToString();
			}

			protected override void VisitTable(Devart.Data.Expressions.SqlTable table)
			{
				this.builder.Append(table.Name);
			}

			protected override void VisitColumn(Devart.Data.Expressions.SqlColumn column)
			{
				// Computed columns write their expression instead of a name; plain columns get the
				// owner alias as a prefix when there is one, e.g. a.Name.
				if (column.IsExpression)
				{
					this.Visit(column.Expression);
				}
				else
				{
					if (column.OwnerAlias != null)
					{
						this.builder.Append(column.OwnerAlias).Append(".");
					}
					this.builder.Append(column.Name);
				}
			}

			/// <summary>
			/// Clauses are written in the order SELECT, DISTINCT, columns, FROM, WHERE, GROUP BY,
			/// HAVING, ORDER BY, limit, and each optional part appears only when present; a scoped
			/// select is wrapped in parentheses so it can sit inside another expression.
			/// </summary>
			protected override void VisitSelect(Devart.Data.Expressions.SqlSelect select)
			{
				bool scoped = select.Scoped;
				if (scoped)
				{
					this.builder.Append("(");
				}
				this.builder.Append("SELECT ");
				if (select.IsDistinct)
				{
					this.builder.Append("DISTINCT ");
				}
				bool needsComma = false;
				for (int i = 0; i < select.Columns.Count; i++)
				{
					if (needsComma)
					{
						this.builder.Append(", ");
					}
					this.Visit(select.Columns[i]);
					needsComma = true;
				}
				this.builder.Append(" FROM ");
				this.Visit(select.From);
				if (select.Where != null)
				{
					this.builder.Append(" WHERE ");
					this.Visit(select.Where);
				}
				if (select.HasGroupBy)
				{
					this.builder.Append(" GROUP BY ");
					for (int i = 0; i < select.GroupBy.Count; i++)
					{
						if (i > 0)
						{
							this.builder.Append(", ");
						}
						this.Visit(select.GroupBy[i]);
					}
				}
				if (select.Having != null)
				{
					this.builder.Append(" HAVING ");
					this.Visit(select.Having);
				}
				// Each ordering gets an explicit direction, e.g. Name ASC, CreatedDate DESC.
				if (select.HasOrderBy)
				{
					this.builder.Append(" ORDER BY ");
					for (int i = 0; i < select.OrderBy.Count; i++)
					{
						if (i > 0)
						{
							this.builder.Append(", ");
						}
						this.Visit(select.OrderBy[i].Argument);
						if (select.OrderBy[i].Ascending)
						{
							this.builder.Append(" ASC");
						}
						else
						{
							this.builder.Append(" DESC");
						}
					}
				}
				// VisitLimit writes the LIMIT keyword itself, so only the separating space is
				// added here.
				if (select.Limit != null)
				{
					this.builder.Append(" ");
					this.Visit(select.Limit);
				}
				if (scoped)
				{
					this.builder.Append(")");
				}
			}

			protected override void VisitLike(Devart.Data.Expressions.SqlLike like)
			{
				this.Visit(like.Argument);
				this.builder.Append(" LIKE ");
				this.Visit(like.Pattern);
			}

			protected override void VisitIn(Devart.Data.Expressions.SqlIn inExpression)
			{
				this.Visit(inExpression.Argument);
				this.builder.Append(" IN (");
				// The right side is either one subquery or a comma-separated list, e.g. Id IN (1,
				// 2, 3); both go inside the same pair of parentheses.
				if (inExpression.IsSubquery)
				{
					this.Visit(inExpression.Subquery);
				}
				else
				{
					for (int i = 0; i < inExpression.Expressions.Count; i++)
					{
						this.Visit(inExpression.Expressions[i]);
						if (i < inExpression.Expressions.Count - 1)
						{
							this.builder.Append(", ");
						}
					}
				}
				this.builder.Append(")");
			}

			protected override void VisitLimit(Devart.Data.Expressions.SqlLimit limit)
			{
				this.builder.Append("LIMIT ");
				this.Visit(limit.Count);
			}

			protected override void VisitConstant(Devart.Data.Expressions.SqlConstant constant)
			{
				// Strings, dates and times go through SchemaHelper so they come out as SQL
				// literals. Any other value is written with its invariant-culture string form.
				if (constant.ValueType == Devart.Data.Expressions.SqlDataType.String)
				{
					// The casts assume the value's CLR type matches ValueType; a mismatch throws
					// InvalidCastException.
					this.builder.Append(SchemaHelper.ToSoqlString((string)constant.Value));
				}
				else if (constant.ValueType == Devart.Data.Expressions.SqlDataType.DateTime || constant.ValueType == Devart.Data.Expressions.SqlDataType.Time)
				{
					this.builder.Append(SchemaHelper.ToSoqlDateTime((System.DateTime)constant.Value));
				}
				else if (constant.ValueType == Devart.Data.Expressions.SqlDataType.Date)
				{
					this.builder.Append(SchemaHelper.ToSoqlDate((System.DateTime)constant.Value));
				}
				else
				{
					// The invariant culture keeps 1.5 as 1.5 even where the current culture would
					// write 1,5.
					this.builder.Append(System.Convert.ToString(constant.Value, System.Globalization.CultureInfo.InvariantCulture));
				}
			}

			protected override void VisitNull(Devart.Data.Expressions.SqlNull nullExpression)
			{
				this.builder.Append("NULL");
			}

			protected override void VisitUnary(Devart.Data.Expressions.SqlUnary unary)
			{
				// Whether the operand is bracketed depends only on its node type, as decided by
				// NeedsParentheses.
				bool needsParentheses = SqlTranslator.SqlWriter.NeedsParentheses(unary.Argument.Type);
				Devart.Data.Expressions.UnaryOperation operation = unary.Operation;
				// Null tests go after the operand as = NULL or != NULL, e.g. Name = NULL. Other
				// unary operations go before it, e.g. NOT (a = 1), where the parentheses come from
				// the operand being a binary node.
				if (operation == Devart.Data.Expressions.UnaryOperation.IsNull || operation == Devart.Data.Expressions.UnaryOperation.IsNotNull)
				{
					if (needsParentheses)
					{
						this.builder.Append("(");
					}
					this.Visit(unary.Argument);
					if (needsParentheses)
					{
						this.builder.Append(")");
					}
					this.builder.Append((operation == Devart.Data.Expressions.UnaryOperation.IsNull) ? " = NULL" : " != NULL");
				}
				else
				{
					this.builder.Append(SqlTranslator.SqlWriter.GetUnaryOperator(unary.Operation)).Append(" ");
					if (needsParentheses)
					{
						this.builder.Append("(");
					}
					this.Visit(unary.Argument);
					if (needsParentheses)
					{
						this.builder.Append(")");
					}
				}
			}

			protected override void VisitBinary(Devart.Data.Expressions.SqlBinary binary)
			{
				// Each side is bracketed on its own, so an AND of two comparisons becomes (a = 1)
				// AND (b > 2), while a = 1 stays bare because its sides are a column and a
				// constant.
				bool needsParentheses = SqlTranslator.SqlWriter.NeedsParentheses(binary.Left.Type);
				if (needsParentheses)
				{
					this.builder.Append("(");
				}
				this.Visit(binary.Left);
				if (needsParentheses)
				{
					this.builder.Append(")");
				}
				this.builder.Append(" ").Append(SqlTranslator.SqlWriter.GetBinaryOperator(binary.Operation)).Append(" ");
				needsParentheses = SqlTranslator.SqlWriter.NeedsParentheses(binary.Right.Type);
				if (needsParentheses)
				{
					this.builder.Append("(");
				}
				this.Visit(binary.Right);
				if (needsParentheses)
				{
					this.builder.Append(")");
				}
			}

			protected override void VisitAggregateFunction(Devart.Data.Expressions.SqlAggregateFunction function)
			{
				this.builder.Append(SqlTranslator.SqlWriter.GetAggregateName(function.AggregationType));
				this.builder.Append("(");
				this.Visit(function.Argument);
				this.builder.Append(")");
			}

			protected override void VisitParameter(Devart.Data.Expressions.SqlParameter parameter)
			{
				int index = 0;
				// A parameter becomes a placeholder {n}, where n is its index in the constructor's
				// array, matched regardless of case; with parameters [p1, P2], a reference to p2
				// writes {1}. With no array, or with a name not in it, InvalidOperationException
				// is thrown.
				if (this.parameterIndexes == null || !this.parameterIndexes.TryGetValue(parameter.Name.ToUpper(), out index))
				{
					throw new System.InvalidOperationException(string.Format("Unknown parameter '{0}'.", parameter.Name));
				}
				this.builder.Append("{");
				this.builder.Append(index);
				this.builder.Append("}");
			}

			protected override void VisitCoreFunction(Devart.Data.Expressions.SqlCoreFunction function)
			{
				this.builder.Append(function.Name);
				this.builder.Append("(");
				// Arguments are written one after another, separated by commas.
				bool needsComma = false;
				foreach (Devart.Data.Expressions.SqlExpression argument in function.Arguments)
				{
					if (needsComma)
					{
						this.builder.Append(", ");
					}
					this.Visit(argument);
					needsComma = true;
				}
				this.builder.Append(")");
			}

			/// <summary>
			/// Columns, constants, parameters and function calls print as a single token or end in
			/// their own closing parenthesis, so they stay bare. Any other node used as an operand
			/// is bracketed, which keeps precedence without comparing operator priorities.
			/// </summary>
			private static bool NeedsParentheses(Devart.Data.Expressions.SqlExpressionType type)
			{
				switch (type)
				{
				case Devart.Data.Expressions.SqlExpressionType.Column:
				case Devart.Data.Expressions.SqlExpressionType.Constant:
				case Devart.Data.Expressions.SqlExpressionType.Parameter:
				case Devart.Data.Expressions.SqlExpressionType.AggregateFunction:
				case Devart.Data.Expressions.SqlExpressionType.CoreFunction:
					return false;
				}
				return true;
			}

			private static string GetAggregateName(Devart.Data.Expressions.SqlAggregationType aggregationType)
			{
				switch (aggregationType)
				{
				case Devart.Data.Expressions.SqlAggregationType.Avg:
					return "AVG";
				case Devart.Data.Expressions.SqlAggregationType.Count:
					return "COUNT";
				case Devart.Data.Expressions.SqlAggregationType.Max:
					return "MAX";
				case Devart.Data.Expressions.SqlAggregationType.Min:
					return "MIN";
				case Devart.Data.Expressions.SqlAggregationType.Sum:
					return "SUM";
				}
				// Only the five aggregates above are mapped; any other value throws.
				throw new System.NotSupportedException(string.Format("Unsupported aggregation type '{0}'.", aggregationType));
			}

			private static string GetUnaryOperator(Devart.Data.Expressions.UnaryOperation operation)
			{
				if (operation == Devart.Data.Expressions.UnaryOperation.Not)
				{
					return "NOT";
				}
				// NOT is the only prefix operator; IsNull and IsNotNull never get here because
				// VisitUnary handles them first.
				throw new System.NotSupportedException(string.Format("Unsupported unary operation '{0}'.", operation));
			}

			private static string GetBinaryOperator(Devart.Data.Expressions.BinaryOperation operation)
			{
				switch (operation)
				{
				case Devart.Data.Expressions.BinaryOperation.And:
					return "AND";
				case Devart.Data.Expressions.BinaryOperation.Equals:
					return "=";
				case Devart.Data.Expressions.BinaryOperation.GreaterThan:
					return ">";
				case Devart.Data.Expressions.BinaryOperation.GreaterThanOrEquals:
					return ">=";
				case Devart.Data.Expressions.BinaryOperation.LessThan:
					return "<";
				case Devart.Data.Expressions.BinaryOperation.LessThanOrEquals:
					return "<=";
				case Devart.Data.Expressions.BinaryOperation.NotEquals:
					return "!=";
				case Devart.Data.Expressions.BinaryOperation.Or:
					return "OR";
				}
				// Only the eight operations above map to a symbol or keyword; any other value
				// throws.
				throw new System.NotSupportedException(string.Format("Unsupported binary operation '{0}'.", operation));
			}
		}
	}
}
