/*
 * Translates query expression trees into PostgreSQL SELECT text. APPLY nodes become LATERAL joins
 * and need server 9.3 or later. Skip and take nodes are folded into one PgSqlLimitClause that
 * keeps whichever offset or limit the select already has. Typed values are written as CAST
 * expressions whose target type comes from the primitive kind and the PostgreSQL data type. LIKE
 * variants, quoted collations and Edm.Concat detection are also provider-specific, and the
 * function translator, select statements and helpers it creates are the PostgreSQL ones.
 */
namespace Devart.Data.PostgreSql.Entity
{
	using System;
	using System.Collections.Generic;
	using Common.Entity;

	internal class PgSqlExpressionTranslator : ExpressionTranslator
	{
		private static PgSqlExpressionTranslator instance;

		public PgSqlExpressionTranslator(PostgreSqlServerVersion version)
			: base(version)
		{
		}

		internal static PgSqlExpressionTranslator Instance
		{
			get
			{
				// The instance is built on first read with the version the provider's Default
				// gives for "PostgreSQL", and it is reused afterward.
				if (PgSqlExpressionTranslator.instance == null)
				{
					PgSqlExpressionTranslator.instance = new PgSqlExpressionTranslator(PgSqlServerVersionProvider.Default.GetVersion("PostgreSQL"));
				}
				return PgSqlExpressionTranslator.instance;
			}
		}

		public override SqlFragment VisitSetClause(RowSetExpression expression)
		{
			string applyKeyword, lateralJoin;
			SqlExpression joinCondition;
			if (expression.ExpressionKind == SqlExpressionKind.OuterApply)
			{
				applyKeyword = "OUTER APPLY";
				lateralJoin = "LEFT JOIN LATERAL";
				// OUTER APPLY becomes LEFT JOIN LATERAL with a constant true join condition, since
				// a left join needs an ON clause. CROSS APPLY uses no condition.
				joinCondition = new ConstantExpression(true, SqlPrimitiveKind.Boolean);
			}
			else if (expression.ExpressionKind == SqlExpressionKind.CrossApply)
			{
				applyKeyword = "CROSS APPLY";
				lateralJoin = "CROSS JOIN LATERAL";
				joinCondition = null;
			}
			else
			{
				throw new ArgumentException(string.Format("Unexpected expression kind '{0}'.", expression.ExpressionKind));
			}
			// The kind is checked first, so the version error can name both the LATERAL form and
			// the APPLY it replaces.
			if (!this.Dialect.IsVersion9_3OrLater)
			{
				throw new System.NotSupportedException(lateralJoin + "(" + applyKeyword + ") is not supported by PostgreSQL Database 9.2 and lower. PostgreSQL 9.3 or higher is required to run this LINQ statement correctly. If you need to run this statement with PostgreSQL Database 9.2 or lower, rewrite it so that it can be converted to SQL, supported by the version of PostgreSQL you use.");
			}
			List<ExpressionBinding> inputs = new List<ExpressionBinding>
			{
				expression.Input,
				expression.Apply
			};
			// The input and the applied expression are joined as a cross join whose keyword text
			// is replaced by the LATERAL form.
			return this.TranslateJoin((IList<ExpressionBinding>)inputs, SqlExpressionKind.CrossJoin, lateralJoin, joinCondition);
		}

		public override SqlFragment VisitPropertyBinding(SkipExpression expression)
		{
			FromSymbol fromSymbol;
			PgSqlSelectStatement select = (PgSqlSelectStatement)this.VisitInputExpression(expression.Input.Expression, expression.Input.VariableName, expression.Input.Expression, out fromSymbol);
			// When IsCompatible rejects the select for this kind, the select is wrapped in a new
			// SELECT over it.
			if (!this.IsCompatible((SelectStatement)select, expression.ExpressionKind))
			{
				select = (PgSqlSelectStatement)this.WrapInSelect((SelectStatement)select, expression.Input.VariableName, expression.Input.Expression, out fromSymbol);
			}
			if (expression.SortOrder.Count > 0)
			{
				// The select and its FROM symbol must be in scope while the sort keys are
				// translated. The stack and the scope are restored in reverse order afterward.
				selectStatementStack.Push((SelectStatement)select);
				symbolScope.Enter();
				this.AddFromSymbol((SelectStatement)select, expression.Input.VariableName, fromSymbol);
				base.AddSortKeys(select.OrderBy, expression.SortOrder);
				symbolScope.Exit();
				selectStatementStack.Pop();
			}
			PgSqlLimitClause limitClause;
			// The skip count becomes the offset, and any limit already on the select is kept. For
			// example, a select limited to 10 and skipped by 5 gets offset 5 and limit 10.
			if (select.LimitClause == null)
			{
				limitClause = new PgSqlLimitClause(TranslateLimitValue(expression.Count), null);
			}
			else
			{
				limitClause = new PgSqlLimitClause(TranslateLimitValue(expression.Count), select.LimitClause.Limit);
			}
			select.LimitClause = limitClause;
			return select;
		}

		public override SqlFragment VisitIsNull(LimitExpression expression)
		{
			PgSqlSelectStatement select = (PgSqlSelectStatement)this.VisitInput(expression.Input, false);
			FromSymbol fromSymbol;
			if (!this.IsCompatible((SelectStatement)select, expression.ExpressionKind))
			{
				// The wrapping select names its input "top", and the symbol from the wrap is added
				// under that name.
				select = (PgSqlSelectStatement)this.WrapInSelect((SelectStatement)select, "top", expression.Input, out fromSymbol);
				this.AddFromSymbol((SelectStatement)select, "top", fromSymbol, false);
			}
			PgSqlLimitClause limitClause;
			// The take count becomes the limit, and any existing offset is kept. For example,
			// after a skip of 5, taking 3 gives offset 5 and limit 3.
			if (select.LimitClause == null)
			{
				limitClause = new PgSqlLimitClause(null, TranslateLimitValue(expression.Limit));
			}
			else
			{
				limitClause = new PgSqlLimitClause(select.LimitClause.Offset, TranslateLimitValue(expression.Limit));
			}
			select.LimitClause = limitClause;
			return select;
		}

		public override SqlFragment VisitVariable(NullExpression expression)
		{
			SqlBuilder builder = this.CreateSqlBuilder();
			// With TypedNulls set, the NULL is wrapped in a CAST to the type AppendTypedValue
			// picks for the expression. Otherwise it is written bare.
			if (PgSqlEntityProviderServices.TypedNulls)
			{
				this.AppendTypedValue(builder, "NULL", expression);
			}
			else
			{
				builder.Append("NULL");
			}
			return builder;
		}

		protected override void AppendLikeOperator(SqlBuilder builder, LikeExpression expression)
		{
			switch (expression.Operator)
			{
				case LikeOperator.Like:
					builder.Append(" LIKE ");
					return;
				case LikeOperator.ILike:
					builder.Append(" ILIKE ");
					return;
				case LikeOperator.SimilarTo:
					builder.Append(" SIMILAR TO ");
					return;
				default:
					throw new System.InvalidOperationException("Unexpected PostgreSQL LikeKind.");
			}
		}

		protected override void AppendCollation(SqlBuilder builder, string collation)
		{
			// The collation name is written between double quotes, so it is treated as a quoted
			// identifier.
			builder.Append(" COLLATE \"");
			builder.Append(collation);
			builder.Append("\"");
		}

		protected override bool IsConcatFunction(SqlExpression expression)
		{
			if (expression.IsKind(SqlExpressionKind.Function))
			{
				EdmFunctionExpression function = expression as EdmFunctionExpression;
				// Only a function expression in the Edm namespace named Concat counts. A function
				// with that name in another namespace does not.
				if (function != null && function.NamespaceName == "Edm" && ((FunctionArgsExpression)function).Name == "Concat")
				{
					return true;
				}
			}
			return false;
		}

		protected override SelectStatement CreateSelectStatement()
		{
			return new PgSqlSelectStatement(this);
		}

		protected override void AppendTypedValue(SqlBuilder builder, object value, TypedExpression expression)
		{
			string typeName = null;
			// The database-specific type refines the choice for strings, times and date-times. A
			// string of type Jsonb is cast to jsonb, and an unmatched string type falls back to
			// varchar.
			PgSqlDataType dataType = (PgSqlDataType)expression.DatabaseSpecificType;
			switch (expression.PrimitiveTypeKind)
			{
				case SqlPrimitiveKind.Binary:
					typeName = "bytea";
					break;
				case SqlPrimitiveKind.String:
					switch (dataType)
					{
						case PgSqlDataType.VarChar:
							typeName = "varchar";
							break;
						case PgSqlDataType.Text:
							typeName = "text";
							break;
						case PgSqlDataType.Point:
							typeName = "point";
							break;
						case PgSqlDataType.Line:
							typeName = "line";
							break;
						case PgSqlDataType.LSeg:
							typeName = "lseg";
							break;
						case PgSqlDataType.Box:
							typeName = "box";
							break;
						case PgSqlDataType.Path:
							typeName = "path";
							break;
						case PgSqlDataType.Polygon:
							typeName = "polygon";
							break;
						case PgSqlDataType.Circle:
							typeName = "circle";
							break;
						case PgSqlDataType.Json:
							typeName = "json";
							break;
						case PgSqlDataType.Jsonb:
							typeName = "jsonb";
							break;
						default:
							typeName = "varchar";
							break;
					}
					break;
				// An unmatched time type becomes time, and an unmatched date-time type becomes
				// timestamp.
				case SqlPrimitiveKind.Time:
					switch (dataType)
					{
						case PgSqlDataType.Interval:
							typeName = "interval";
							break;
						case PgSqlDataType.TimeTZ:
							typeName = "timetz";
							break;
						case PgSqlDataType.Time:
						default:
							typeName = "time";
							break;
					}
					break;
				case SqlPrimitiveKind.DateTime:
					switch (dataType)
					{
						case PgSqlDataType.Date:
							typeName = "date";
							break;
						case PgSqlDataType.TimeStampTZ:
							typeName = "timestamptz";
							break;
						case PgSqlDataType.TimeStamp:
						default:
							typeName = "timestamp";
							break;
					}
					break;
				case SqlPrimitiveKind.DateTimeOffset:
					typeName = "timestamptz";
					break;
				case SqlPrimitiveKind.Single:
					typeName = "real";
					break;
				case SqlPrimitiveKind.Double:
					typeName = "double precision";
					break;
				case SqlPrimitiveKind.Decimal:
					typeName = "numeric";
					break;
				// Byte, SByte and Int16 all share smallint.
				case SqlPrimitiveKind.Byte:
				case SqlPrimitiveKind.SByte:
				case SqlPrimitiveKind.Int16:
					typeName = "smallint";
					break;
				case SqlPrimitiveKind.Int32:
					typeName = "int";
					break;
				case SqlPrimitiveKind.Int64:
					typeName = "bigint";
					break;
				case SqlPrimitiveKind.Boolean:
					typeName = "boolean";
					break;
				case SqlPrimitiveKind.Guid:
					typeName = "uuid";
					break;
			}
			// The base AppendValue writes the value between "CAST(" and " AS " followed by the
			// type name and a closing parenthesis.
			builder.Append("CAST(");
			base.AppendValue(builder, value);
			builder.Append(" AS ");
			builder.Append(typeName);
			builder.Append(")");
		}

		protected override FunctionTranslator CreateFunctionTranslator()
		{
			return new PgSqlFunctionTranslator(this);
		}

		protected override ProviderOperators CreateProviderOperators()
		{
			return PgSqlKeyProvider.Instance;
		}

		protected override PropertyNameMapper ProviderServices()
		{
			return PgSqlQuotingProvider.Instance;
		}

		/// <summary>
		/// This casts the base Dialect, which holds because the constructor accepts only a
		/// PostgreSqlServerVersion.
		/// </summary>
		internal new PostgreSqlServerVersion Dialect
		{
			get
			{
				return (PostgreSqlServerVersion)base.Dialect;
			}
		}
	}
}
