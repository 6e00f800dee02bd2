/*
 * Turns a SqlExpression tree into SQLite command text. Perform creates a fresh Visitor, walks the
 * tree once and returns what was appended. Each Visit override writes its own keywords and
 * recurses into child nodes in output order, so the order of Visit calls in a method is the order
 * of the SQL text. Two pieces of state are shared across the methods: the StringBuilder that all
 * of them append to, and the date flag that VisitBinary sets and VisitColumn reads to wrap columns
 * compared with date constants.
 */
using System;
using System.Globalization;
using System.Text;
using Devart.Data.Expressions;
using Devart.Data.SQLite;

namespace Devart.Data.Expressions
{
	internal static class SqlGenerator
	{
		internal static string Perform(SqlExpression expr)
		{
			// A new visitor is needed per call because the builder and the date flag are instance
			// state that accumulates across Visit calls.
			var gen = new Visitor();
			gen.Visit(expr);
			return gen.GetSql();
		}

		private sealed class Visitor : SqlVisitor
		{
			private StringBuilder sql;
			/// <summary>
			/// True only while VisitBinary is emitting a column whose opposite operand is a Date or
			/// DateTime constant; VisitColumn then wraps the column in the same strftime format
			/// that VisitConstant uses for the constant.
			/// </summary>
			private bool date = false;
			/// <summary>
			/// Written before every parameter name, so a parameter named id becomes :id.
			/// </summary>
			private string parameterChar = ":";

			internal Visitor()
			{
				sql = new StringBuilder();
			}

			internal string GetSql()
			{
				return sql.ToString();
			}

			protected override void VisitDelete(SqlDelete expr)
			{
				sql.Append("DELETE FROM ");
				Visit(expr.Table);
				if (expr.Where != null)
				{
					sql.Append(" WHERE ");
					Visit(expr.Where);
				}
			}

			protected override void VisitInsert(SqlInsert expr)
			{
				sql.Append("INSERT INTO ");
				Visit(expr.Table);
				// A null or empty column list leaves out the parenthesized list entirely, giving
				// INSERT INTO table VALUES (...).
				if (expr.Columns != null && expr.Columns.Count > 0)
				{
					sql.Append(" (");
					for (int i = 0; i < expr.Columns.Count; i++)
					{
						if (i > 0)
							sql.Append(", ");
						Visit(expr.Columns[i]);
					}
					sql.Append(")");
				}
				sql.Append(" VALUES (");
				for (int i = 0; i < expr.Values.Count; i++)
				{
					if (i > 0)
						sql.Append(", ");
					Visit(expr.Values[i]);
				}
				sql.Append(")");
			}

			protected override void VisitUpdate(SqlUpdate expr)
			{
				sql.Append("UPDATE ");
				Visit(expr.Table);
				sql.Append(" SET ");
				// Columns and Values are paired by index, so Values needs at least as many entries
				// as Columns; any extra values are ignored.
				for (int i = 0; i < expr.Columns.Count; i++)
				{
					if (i > 0)
						sql.Append(", ");
					Visit(expr.Columns[i]);
					sql.Append(" = ");
					Visit(expr.Values[i]);
				}
				if (expr.Where != null)
				{
					sql.Append(" WHERE ");
					Visit(expr.Where);
				}
			}

			protected override void VisitTable(SqlTable expr)
			{
				// A defining query is written verbatim inside parentheses and acts as a derived
				// table; otherwise the name is quoted through EscapeName.
				if (expr.IsDefiningQuery)
					sql.Append("(").Append(expr.CustomQuery).Append(")");
				else
					sql.Append(EscapeName(expr.Name));

				if (!string.IsNullOrEmpty(expr.Alias))
					sql.Append(" AS ").Append(expr.Alias);
			}

			protected override void VisitColumn(SqlColumn expr)
			{
				// The owner prefix and name are written inside the strftime call, so the whole
				// column reference becomes its argument.
				if (date)
					sql.Append("strftime('%Y-%m-%d %H:%M:%S.%f', ");

				if (expr.OwnerAlias != null)
					sql.Append(expr.OwnerAlias).Append(".");
				if (!expr.IsExpression)
					sql.Append(EscapeName(expr.Name));
				else
					Visit(expr.Expression);

				if (date)
					sql.Append(")");

				// The alias follows the closing parenthesis, so it names the wrapped expression.
				if (!string.IsNullOrEmpty(expr.Alias))
					sql.Append(" AS ").Append(EscapeName(expr.Alias));
			}

			protected override void VisitSelect(SqlSelect expr)
			{
				// A scoped select is a subquery, so it is parenthesized and only then may carry an
				// alias.
				bool scoped = expr.Scoped;
				if (scoped)
					sql.Append("(");

				sql.Append("SELECT ");
				if (expr.IsDistinct)
					sql.Append("DISTINCT ");
				for (int i = 0; i < expr.Columns.Count; i++)
				{
					if (i > 0)
						sql.Append(", ");
					Visit(expr.Columns[i]);
				}

				if (expr.From != null)
				{
					sql.Append(" FROM ");
					Visit(expr.From);
				}

				if (expr.Where != null)
				{
					sql.Append(" WHERE ");
					Visit(expr.Where);
				}

				if (expr.HasGroupBy)
				{
					sql.Append(" GROUP BY ");
					for (int i = 0; i < expr.GroupBy.Count; i++)
					{
						if (i > 0)
							sql.Append(", ");
						Visit(expr.GroupBy[i]);
					}
				}

				if (expr.Having != null)
				{
					sql.Append(" HAVING ");
					Visit(expr.Having);
				}

				if (expr.HasOrderBy)
				{
					sql.Append(" ORDER BY ");
					for (int i = 0; i < expr.OrderBy.Count; i++)
					{
						if (i > 0)
							sql.Append(", ");
						// Every ORDER BY item gets an explicit ASC or DESC.
						Visit(expr.OrderBy[i].Argument);
						if (expr.OrderBy[i].Ascending)
							sql.Append(" ASC");
						else
							sql.Append(" DESC");
					}
				}

				// The limit node writes its own LIMIT and OFFSET keywords, so only a separating
				// space is needed here, after ORDER BY as SQLite's grammar requires.
				if (expr.Limit != null)
				{
					sql.Append(" ");
					Visit(expr.Limit);
				}

				if (scoped)
				{
					sql.Append(")");
					if (!string.IsNullOrEmpty(expr.Alias))
						sql.Append(" AS ").Append(expr.Alias);
				}
			}

			protected override void VisitLike(SqlLike expr)
			{
				Visit(expr.Argument);
				sql.Append(" LIKE ");
				Visit(expr.Pattern);
				if (expr.Escape != null)
				{
					sql.Append(" ESCAPE ");
					Visit(expr.Escape);
				}
			}

			protected override void VisitBetween(SqlBetween expr)
			{
				Visit(expr.Argument);
				sql.Append(" BETWEEN ");
				Visit(expr.Begin);
				sql.Append(" AND ");
				Visit(expr.End);
			}

			protected override void VisitIn(SqlIn expr)
			{
				Visit(expr.Argument);
				sql.Append(" IN (");
				// Either a subquery or an expression list fills the parentheses; the separator is
				// written after each item except the last.
				if (expr.IsSubquery)
					Visit(expr.Subquery);
				else
					for (int i = 0; i < expr.Expressions.Count; i++)
					{
						Visit(expr.Expressions[i]);
						if (i < (expr.Expressions.Count - 1))
							sql.Append(", ");
					}
				sql.Append(")");
			}

			protected override void VisitLimit(SqlLimit expr)
			{
				sql.Append("LIMIT ");
				if (expr.Count != null)
					Visit(expr.Count);
				else sql.Append(long.MaxValue);
				if (expr.Offset != null)
				{
					sql.Append(" OFFSET ");
					Visit(expr.Offset);
				}
			}

			protected override void VisitUnion(SqlUnion expr)
			{
				bool scoped = expr.Scoped;
				if (scoped)
					sql.Append("(");
				Visit(expr.Left);
				// The Union kind maps to UNION ALL, so duplicate rows are kept.
				sql.Append(" ").Append(GetUnionTypeString(expr.UnionType)).Append(" ");
				Visit(expr.Right);
				if (scoped)
					sql.Append(")");

				// Unlike VisitSelect, the alias is appended whether or not the union is scoped.
				if (!string.IsNullOrEmpty(expr.Alias))
					sql.Append(" AS ").Append(expr.Alias);
			}

			protected override void VisitJoin(SqlJoin expr)
			{
				Visit(expr.Left);
				sql.Append(" ").Append(GetJoinTypeString(expr.JoinType)).Append(" ");
				Visit(expr.Right);
				if (expr.Condition != null)
				{
					sql.Append(" ON ");
					Visit(expr.Condition);
				}
			}

			protected override void VisitConstant(SqlConstant expr)
			{
				switch (expr.ValueType)
				{
					case SqlDataType.String:
						// Single quotes are doubled, so the value it's is written as 'it''s'.
						sql.Append("'").Append(expr.Value.ToString().Replace("'", "''")).Append("'");
						break;

					case SqlDataType.Boolean:
						{
							// Booleans become 1 and 0.
							if ((bool)expr.Value)
								sql.Append("1");
							else
								sql.Append("0");
						}
						break;

					case SqlDataType.DateTime:
					case SqlDataType.Date:
						// Date and DateTime values are formatted identically, with zero padding
						// and three-digit milliseconds (5 ms becomes .005). They are wrapped in
						// the same strftime format that VisitColumn applies to compared columns,
						// so both sides compare as text in one format.
						var dt = (DateTime)expr.Value;
						sql.Append("strftime('%Y-%m-%d %H:%M:%S.%f', '");
						sql.Append(string.Format(CultureInfo.InvariantCulture, "{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}",
							dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond));
						sql.Append("')");
						break;

					case SqlDataType.Time:
						string s = null;
						// A TimeSpan keeps its milliseconds, but Hours excludes whole days, so a
						// span of 1 day 2 hours writes 02. A DateTime value is written as HH:mm:ss
						// only.
						if (expr.Value is TimeSpan)
						{
							var ts = (TimeSpan)expr.Value;
							s = string.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2}:{2:D2}.{3:D3}",
								ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
						}
						else
							s = ((DateTime)expr.Value).ToString("HH:mm:ss");
						sql.Append("'").Append(s).Append("'");
						break;

					default:
						// Other types are written with the invariant culture, so numbers always use a dot.
						sql.Append(Convert.ToString(expr.Value, CultureInfo.InvariantCulture));
						break;
				}
			}

			protected override void VisitUnary(SqlUnary expr)
			{
				// Arguments that are not columns, constants, parameters or aggregates are
				// parenthesized, so NOT (a OR b) keeps its grouping.
				bool parens = IsComplex(expr.Argument.Type);

				if (expr.Operation == UnaryOperation.IsNull || expr.Operation == UnaryOperation.IsNotNull)
				{
					if (parens)
						sql.Append("(");

					Visit(expr.Argument);
					sql.Append(expr.Operation == UnaryOperation.IsNull ? " IS NULL" : " IS NOT NULL");

					if (parens)
						sql.Append(")");
				}
				else
				{
					sql.Append(GetUnaryOperationString(expr.Operation)).Append(" ");

					if (parens)
						sql.Append("(");

					Visit(expr.Argument);

					if (parens)
						sql.Append(")");
				}
			}

			protected override void VisitBinary(SqlBinary expr)
			{
				// The flag is saved here and restored at the end, so the setting made by a nested
				// date comparison does not carry over to sibling or parent operands.
				var save = date;
				// The flag is recomputed for each side. For column = date constant only the left
				// column is wrapped; for date constant = column only the right one is.
				date = IsDateColumn(expr.Left, expr.Right);

				// A complex operand keeps its grouping, e.g. (a OR b) AND c.
				bool paren = IsComplex(expr.Left.Type);
				if (paren)
					sql.Append("(");
				Visit(expr.Left);
				if (paren)
					sql.Append(")");

				sql.Append(" ").Append(GetBinaryOperationString(expr.Operation)).Append(" ");

				date = IsDateColumn(expr.Right, expr.Left);

				paren = IsComplex(expr.Right.Type);
				if (paren)
					sql.Append("(");
				Visit(expr.Right);
				if (paren)
					sql.Append(")");
				date = save;
			}

			protected override void VisitCase(SqlCase expr)
			{
				sql.Append("CASE");
				// When and Then are parallel lists paired by index, and the count of When drives
				// the loop.
				for (int i = 0; i < expr.When.Count; i++)
				{
					sql.Append(" WHEN ");
					Visit(expr.When[i]);
					sql.Append(" THEN ");
					Visit(expr.Then[i]);
				}
				if (expr.Else != null)
				{
					sql.Append(" ELSE ");
					Visit(expr.Else);
				}
				sql.Append(" END");
			}

			protected override void VisitExists(SqlExists expr)
			{
				sql.Append("EXISTS (");
				Visit(expr.Argument);
				sql.Append(")");
			}

			protected override void VisitAggregateFunction(SqlAggregateFunction expr)
			{
				sql.Append(GetAggregationTypeString(expr.AggregationType));
				sql.Append("(");
				// DISTINCT goes inside the parentheses, as in COUNT(DISTINCT x).
				if (expr.IsDistinct)
					sql.Append("DISTINCT ");
				Visit(expr.Argument);
				sql.Append(")");
			}

			protected override void VisitParameter(SqlParameter expr)
			{
				sql.Append(parameterChar);
				sql.Append(expr.Name);
			}

			protected override void VisitNull(SqlNull expr)
			{
				sql.Append("NULL");
			}

			protected override void VisitCoreFunction(SqlCoreFunction expr)
			{
				// The function name is written unquoted, and the arguments are separated by a bare
				// comma.
				sql.Append(expr.Name);
				sql.Append("(");
				for (int i = 0; i < expr.Arguments.Count; i++)
				{
					if (i > 0)
						sql.Append(",");
					Visit(expr.Arguments[i]);
				}
				sql.Append(")");
			}


			/// <summary>
			/// These are the atomic node kinds, which never need parentheses when used as operands.
			/// </summary>
			private static bool IsComplex(SqlExpressionType type)
			{
				return type != SqlExpressionType.Column &&
					type != SqlExpressionType.Constant &&
					type != SqlExpressionType.Parameter &&
					type != SqlExpressionType.AggregateFunction;
			}

			/// <summary>
			/// Each Get...String helper maps an enum value to its SQL keyword and throws
			/// NotSupportedException for any value it does not list.
			/// </summary>
			private static string GetUnionTypeString(SqlUnionType type)
			{
				switch (type)
				{
					case SqlUnionType.Union: return "UNION ALL";
					case SqlUnionType.Except: return "EXCEPT";
					case SqlUnionType.Intersect: return "INTERSECT";
					default: throw new NotSupportedException(string.Format("Unsupported union type '{0}'.", type));
				}
			}

			private static string GetAggregationTypeString(SqlAggregationType type)
			{
				switch (type)
				{
					case SqlAggregationType.Avg: return "AVG";
					case SqlAggregationType.Count: return "COUNT";
					case SqlAggregationType.Max: return "MAX";
					case SqlAggregationType.Min: return "MIN";
					case SqlAggregationType.Sum: return "SUM";
					default: throw new NotSupportedException(string.Format("Unsupported aggregation type '{0}'.", type));
				}
			}

			private static string GetJoinTypeString(SqlJoinType type)
			{
				switch (type)
				{
					case SqlJoinType.Inner: return "INNER JOIN";
					case SqlJoinType.Left: return "LEFT JOIN";
					case SqlJoinType.Right: return "RIGHT JOIN";
					case SqlJoinType.Cross: return "CROSS JOIN";
					case SqlJoinType.Full: return "FULL OUTER JOIN";
					default: throw new NotSupportedException(string.Format("Unsupported join '{0}'.", type));
				}
			}

			private static string GetUnaryOperationString(UnaryOperation op)
			{
				switch (op)
				{
					case UnaryOperation.Not: return "NOT";
					default: throw new NotSupportedException(string.Format("Unsupported unary operation '{0}'.", op));
				}
			}

			private static string GetBinaryOperationString(BinaryOperation op)
			{
				switch (op)
				{
					case BinaryOperation.And: return "AND";
					case BinaryOperation.Divide: return "/";
					case BinaryOperation.Equals: return "=";
					case BinaryOperation.GreaterThan: return ">";
					case BinaryOperation.GreaterThanOrEquals: return ">=";
					case BinaryOperation.LessThan: return "<";
					case BinaryOperation.LessThanOrEquals: return "<=";
					case BinaryOperation.Minus: return "-";
					case BinaryOperation.Multiply: return "*";
					case BinaryOperation.NotEquals: return "!=";
					case BinaryOperation.Or: return "OR";
					case BinaryOperation.Plus: return "+";
					// || is SQLite's string concatenation operator.
					case BinaryOperation.Concat: return "||";
					default: throw new NotSupportedException(string.Format("Unsupported binary operation '{0}'.", op));
				}
			}

			/// <summary>
			/// True only when left is a column and right is a Date or DateTime constant, so the
			/// argument order decides which side gets wrapped.
			/// </summary>
			private static bool IsDateColumn(SqlExpression left, SqlExpression right)
			{
				if (left.Type == SqlExpressionType.Column && right.Type == SqlExpressionType.Constant)
				{
					var c = (SqlConstant)right;
					return c.ValueType == SqlDataType.Date || c.ValueType == SqlDataType.DateTime;
				}
				return false;
			}

			private static string EscapeName(string name)
			{
				// The star wildcard is left bare so that SELECT * is not turned into a quoted
				// identifier.
				if (name == "*")
					return name;

				return SqliteHelper.QuoteIdentifier(name);
			}
		}
	}
}
