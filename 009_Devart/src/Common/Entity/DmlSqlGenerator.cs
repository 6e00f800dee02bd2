/*
 * Writes a DML tree as SQL text into a caller-supplied StringBuilder by visiting its nodes.
 * Constants become parameters from a lazily created ParameterBinder unless InlineLiterals is set.
 * When mapParameters is true, each comparison that added a parameter records it under the compared
 * property's name. Operator text, list separators and NOT spacing come from ProviderSettings.
 * Literal formatting, parameter binding and column quoting come from the three abstract factories
 * a provider overrides, and binary operators parenthesize an operand unless its kind makes that
 * unneeded.
 */
namespace Devart.Common.Entity
{
	using System.Collections.Generic;
	using System.Text;
	using System.Data.Common;

	internal abstract class DmlSqlGenerator : SqlTreeVisitorBase
	{
		private ProviderOperators providerOperators;
		private ParameterBinder binding;
		private PropertyNameMapper propertyMapper;

		protected readonly StringBuilder sql;
		private readonly DmlBinding dmlBinding;
		/// <summary>
		/// This is null when the generator was built with mapParameters false, and RecordParameter
		/// then does nothing.
		/// </summary>
		private readonly Dictionary<string, DbParameter> parameterMap;
		protected readonly List<DbParameter> parameterList;
		private bool isNested;
		private ServerVersionBase context;

		private DmlSqlGenerator()
		{
		}

		protected DmlSqlGenerator(StringBuilder sql, DmlBinding dmlBinding, bool mapParameters, ServerVersionBase context)
		{
			this.sql = sql;
			this.dmlBinding = dmlBinding;
			this.parameterList = new List<DbParameter>();
			if (mapParameters)
			{
				this.parameterMap = new Dictionary<string, DbParameter>();
			}
			this.Context = context;
			// These two overrides run from the base constructor, before any derived constructor
			// body. CreateBinding is deferred until Binding is first read.
			this.providerOperators = this.CreateProviderOperators();
			this.propertyMapper = this.CreatePropertyMapper();
		}

		protected abstract ProviderOperators CreateProviderOperators();


		protected abstract ParameterBinder CreateBinding();


		protected abstract PropertyNameMapper CreatePropertyMapper();


		public ParameterBinder Binding
		{
			get
			{
				// The binder is created on first use, so a binder assigned through the setter
				// before that replaces the default one.
				if (this.binding == null)
				{
					this.binding = this.CreateBinding();
				}
				return this.binding;
			}
			set
			{
				this.binding = value;
			}
		}

		/// <summary>
		/// The target must be a property or a one-argument function of a property; anything else
		/// throws. When the value is not a Null or Literal expression, the last parameter in
		/// ParameterList is taken as the one the value produced, so this must run right after the
		/// value is visited. A second comparison on the same property overwrites the first entry.
		/// </summary>
		internal void RecordParameter(SqlExpression target, SqlExpression value)
		{
			if (this.parameterMap == null)
			{
				return;
			}
			InstancePropertyExpression property = target as InstancePropertyExpression;
			string propertyName;
			if (property == null)
			{
				FunctionArgsExpression function = target as FunctionArgsExpression;
				if (function != null && function.Arguments.Count == 1 && function.Arguments[0] is InstancePropertyExpression)
				{
					property = (InstancePropertyExpression)function.Arguments[0];
				}
				else
				{
					throw new System.InvalidOperationException("Unexpected SQL generation argument found.");
				}
			}
			propertyName = property.PropertyName;
			if (value.ExpressionKind != SqlExpressionKind.Null && value.ExpressionKind != SqlExpressionKind.Literal)
			{
				this.parameterMap[propertyName] = (DbParameter)this.ParameterList[this.ParameterList.Count - 1];
			}
		}

		public override void VisitCommandTree(CommandTreeNode node)
		{
			// Operands that are not And or Equals get parentheses, so an Or on the left is written
			// as "(a OR b) AND ...".
			this.AppendBinary(node.Left, !(node.Left.IsAnyOf(new SqlExpressionKind[]
			{
				SqlExpressionKind.And,
				SqlExpressionKind.Equals
			})), " AND ", node.Right, !(node.Right.IsAnyOf(new SqlExpressionKind[]
			{
				SqlExpressionKind.And,
				SqlExpressionKind.Equals
			})));
		}

		public override void VisitComparisonExpression(ComparisonExpression node)
		{
			string comparison = null;
			switch (node.ExpressionKind)
			{
				case SqlExpressionKind.LessThan:
					comparison = ProviderSettings.SqlFormatting.LessThan;
					break;
				case SqlExpressionKind.LessThanOrEquals:
					comparison = ProviderSettings.SqlFormatting.LessThanOrEqual;
					break;
				case SqlExpressionKind.NotEquals:
					comparison = ProviderSettings.SqlFormatting.NotEqual;
					break;
				case SqlExpressionKind.GreaterThan:
					comparison = ProviderSettings.SqlFormatting.GreaterThan;
					break;
				case SqlExpressionKind.GreaterThanOrEquals:
					comparison = ProviderSettings.SqlFormatting.GreaterThanOrEqual;
					break;
				case SqlExpressionKind.Equals:
					comparison = ProviderSettings.SqlFormatting.Equal;
					break;
				default:
					throw ErrorHelper.UnexpectedExpressionKind(node.ExpressionKind);
			}
			// This is the parameter count before the operands are written. A rise afterward shows
			// that an operand produced a parameter.
			int parameterCount = this.parameterMap != null ? this.ParameterList.Count : 0;
			this.AppendBinary(node.Left, !(node.Left.IsAnyOf(new SqlExpressionKind[]
			{
				SqlExpressionKind.Property,
				SqlExpressionKind.Constant
			})), comparison, node.Right, !(node.Right.IsAnyOf(new SqlExpressionKind[]
			{
				SqlExpressionKind.Constant,
				SqlExpressionKind.Property
			})));
			// With InlineLiterals set the count does not rise and nothing is recorded. With no
			// map, RecordParameter returns at once.
			if (this.parameterMap == null || this.ParameterList.Count > parameterCount)
			{
				this.RecordParameter(node.Left, node.Right);
			}
		}

		public override void VisitLike(LikeExpression node)
		{
			node.Argument.Accept(this);
			if (node.IsNot)
			{
				this.sql.Append(" NOT");
			}
			this.AppendLikeKind(node);
			node.Pattern.Accept(this);
			// ESCAPE is written only when the escape operand is not a Null expression.
			if (!node.Escape.IsKind(SqlExpressionKind.Null))
			{
				this.AppendEscape(node);
			}
		}

		protected virtual void AppendLikeKind(LikeExpression node)
		{
			// The base form accepts only plain LIKE, and providers override this for other
			// operators.
			if (node.Operator != LikeOperator.Like)
			{
				throw new System.InvalidOperationException("Unexpected LikeKind in DML tree.");
			}
			this.sql.Append(" LIKE ");
		}

		protected virtual void AppendEscape(LikeExpression node)
		{
			this.sql.Append(" ESCAPE ");
			node.Escape.Accept(this);
		}

		public override void VisitConstantExpression(ConstantExpression node)
		{
			if (ProviderSettings.DmlOptions.InlineLiterals)
			{
				this.sql.Append(this.providerOperators.FormatLiteral(node));
				return;
			}
			// The parameter name is written after Binding.ParameterPrefix, so the binder decides
			// the placeholder syntax.
			DbParameterBase parameter = this.Binding.AddParameter(node);
			this.sql.Append(this.Binding.ParameterPrefix);
			this.sql.Append(parameter.ParameterName);
		}

		public override void VisitLimit(IsNullExpression node)
		{
			node.Operand.Accept(this);
			this.sql.Append(" IS NULL");
		}

		public override void VisitNewInstance(NewInstanceExpression node)
		{
			string separator = ProviderSettings.SqlFormatting.ListSeparator;
			bool first = true;
			// Arguments are joined by the configured ListSeparator with no surrounding
			// parentheses.
			foreach (ExpressionBinding argument in node.Arguments)
			{
				SqlExpression expression = argument.Expression;
				if (first)
				{
					first = false;
				}
				else
				{
					this.sql.Append(separator);
				}
				expression.Accept(this);
			}
		}

		public override void VisitDistinct(NegationExpression node)
		{
			// The operand is always wrapped in parentheses, whatever its kind.
			string prefix = ProviderSettings.SqlFormatting.SpaceAfterNot ? "NOT (" : "NOT(";
			this.sql.Append(prefix);
			node.AcceptOperand(this);
			this.sql.Append(")");
		}

		public override void VisitVariable(NullExpression node)
		{
			this.sql.Append("NULL");
		}

		public override void VisitRef(OrExpression node)
		{
			// This mirrors VisitCommandTree: an And operand is wrapped, giving "(a AND b) OR c".
			this.AppendBinary(node.Left, !(node.Left.IsAnyOf(new SqlExpressionKind[]
			{
				SqlExpressionKind.Or,
				SqlExpressionKind.Equals
			})), " OR ", node.Right, !(node.Right.IsAnyOf(new SqlExpressionKind[]
			{
				SqlExpressionKind.Or,
				SqlExpressionKind.Equals
			})));
		}

		private void AppendBinary(SqlExpression left, bool wrapLeft, string operatorText, SqlExpression right, bool wrapRight)
		{
			if (wrapLeft)
			{
				this.sql.Append('(');
			}
			left.Accept(this);
			if (wrapLeft)
			{
				this.sql.Append(')');
			}
			this.sql.Append(operatorText);
			if (wrapRight)
			{
				this.sql.Append('(');
			}
			right.Accept(this);
			if (wrapRight)
			{
				this.sql.Append(')');
			}
		}

		public override void VisitLiteral(LiteralNode node)
		{
			// The text is appended as it is, with no quoting and no parameter.
			this.sql.Append(node.Text);
		}

		public override void VisitNestedCollection(NestedCollection node)
		{
			node.Operand.Accept(this);
			this.sql.Append(" IN (");
			bool first = true;
			foreach (SqlExpression item in node.Items)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					this.sql.Append(",");
				}
				item.Accept(this);
			}
			this.sql.Append(")");
		}

		public override void VisitFunctionCall(FunctionArgsExpression node)
		{
			this.sql.Append(node.Name);
			this.sql.Append('(');
			bool first = true;
			foreach (SqlExpression argument in node.Arguments)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					this.sql.Append(", ");
				}
				// Each argument goes through the base visitor's VisitOperand rather than Accept.
				base.VisitOperand(argument);
			}
			this.sql.Append(')');
		}

		public override void VisitInstanceProperty(InstancePropertyExpression node)
		{
			string column = this.propertyMapper.QuoteColumn(node.PropertyName);
			this.sql.Append(column);
			// An alias is appended only inside a nested statement, and only when it differs from
			// the quoted column text.
			if (ProviderSettings.QueryOptions.UseColumnAliases && this.IsNested)
			{
				string alias = this.propertyMapper.GetAlias(node.PropertyName);
				if (column != alias)
				{
					this.sql.Append(" AS ");
					this.sql.Append(alias);
				}
			}
		}

		internal bool IsNested
		{
			get
			{
				return this.isNested;
			}
			set
			{
				this.isNested = value;
			}
		}

		internal Dictionary<string, DbParameter> ParameterMap
		{
			get
			{
				return this.parameterMap;
			}
		}

		internal List<DbParameterBase> ParameterList
		{
			get
			{
				return this.Binding.Parameters;
			}
		}

		internal ServerVersionBase Context
		{
			get
			{
				return this.context;
			}
			private set
			{
				this.context = value;
			}
		}
	}
}
