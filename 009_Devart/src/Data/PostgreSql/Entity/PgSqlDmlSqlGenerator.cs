/*
 * PostgreSQL form of DmlSqlGenerator. It supplies PostgreSQL literal, parameter and quoting
 * helpers, writes LIKE, ILIKE and SIMILAR TO, and formats null literals with the shared
 * PgSqlExpressionTranslator.
 */
namespace Devart.Data.PostgreSql.Entity
{
	using System.Text;
	using Common.Entity;

	internal class PgSqlDmlSqlGenerator : DmlSqlGenerator
	{
		internal PgSqlDmlSqlGenerator(StringBuilder sql, DmlBinding binding, bool mapParameters, PostgreSqlServerVersion context)
			: base(sql, binding, mapParameters, context)
		{
		}

		public override void VisitNullLiteral(NullLiteralExpression node)
		{
			this.sql.Append(PgSqlExpressionTranslator.Instance.FormatNullLiteral(node));
		}

		protected override void AppendLikeKind(LikeExpression node)
		{
			switch (node.Operator)
			{
				case LikeOperator.Like:
					this.sql.Append(" LIKE ");
					return;
				// ILike is written as ILIKE in DML, so it is case-insensitive here, like the
				// query translator, which emits ILIKE.
				case LikeOperator.ILike:
					this.sql.Append(" ILIKE ");
					return;
				case LikeOperator.SimilarTo:
					this.sql.Append(" SIMILAR TO ");
					return;
				default:
					// Any other operator throws rather than being written.
					throw new System.InvalidOperationException("Unexpected PostgreSQL LikeKind.");
			}
		}

		public override void VisitFunctionCall(FunctionArgsExpression node)
		{
			base.VisitFunctionCall(node);
		}

		protected override ProviderOperators CreateProviderOperators()
		{
			return PgSqlKeyProvider.Instance;
		}

		/// <summary>
		/// Binding creates this once per generator, so each generator gets its own binder and
		/// parameter list.
		/// </summary>
		protected override ParameterBinder CreateBinding()
		{
			return new PgSqlParameterBinder();
		}

		protected override PropertyNameMapper CreatePropertyMapper()
		{
			return PgSqlQuotingProvider.Instance;
		}

		/// <summary>
		/// The constructor accepts only a PostgreSqlServerVersion, so this cast holds for the
		/// stored context.
		/// </summary>
		internal new PostgreSqlServerVersion Context
		{
			get
			{
				return (PostgreSqlServerVersion)base.Context;
			}
		}
	}
}
