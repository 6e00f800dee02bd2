/*
 * Default depth-first walk over a SQL expression tree. Each Visit override checks its node with
 * CheckNotNull and then hands its children to VisitOperand, which calls Accept(this) so the
 * child's own Accept picks the matching Visit method again. Most node shapes funnel into
 * VisitUnary (one Operand) or VisitBinary (Left then Right), and lists go through VisitList or
 * VisitBindings. A binding is bracketed by VisitBindingStart, which visits the bound expression,
 * and VisitBindingEnd, an empty hook, around the parts that see that binding, so a subclass can
 * open and close a scope there. A node type without a specific override reaches VisitExpression,
 * which throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Common.Entity
{
	internal abstract class SqlTreeVisitorBase : SqlTreeVisitor
	{
		protected SqlTreeVisitorBase()
		{
		}

		public override void VisitCommandTree(CommandTreeNode commandTree)
		{
			// The cast throws InvalidCastException if the command tree node is not a BinaryNode;
			// after that both sides are walked as operands.
			this.VisitBinary((BinaryNode)commandTree);
		}

		public override void VisitSetClause(RowSetExpression rowSetExpression)
		{
			this.CheckNotNull(rowSetExpression, "expression");

			// The input binding is opened before the projection is visited, so the projection is
			// seen inside the input's scope; a missing Projection is skipped.
			this.VisitBindingStart(rowSetExpression.Input);

			if (rowSetExpression.Projection != null)
				this.VisitOperand(rowSetExpression.Projection.Expression);

			this.VisitBindingEnd(rowSetExpression.Input);
		}

		public override void VisitListExpression(ExpressionListBase listExpression)
		{
			this.VisitListBody(listExpression);
		}

		public override void VisitCaseExpression(CaseExpression caseExpression)
		{
			this.CheckNotNull(caseExpression, "expression");

			// All WHEN expressions are visited first, then all THEN expressions, then ELSE, not
			// pair by pair.
			this.VisitList(caseExpression.WhenExpressions);
			this.VisitList(caseExpression.ThenExpressions);
			this.VisitOperand(caseExpression.ElseExpression);
		}

		public override void VisitCastExpression(CastExpression castExpression)
		{
			this.CheckNotNull(castExpression, "expression");
			this.VisitOperand(castExpression.Operand);
		}

		public override void VisitComparisonExpression(ComparisonExpression comparisonExpression)
		{
			this.VisitBinary(comparisonExpression);
		}

		public override void VisitConstantExpression(ConstantExpression constantExpression)
		{
			// Leaf node: nothing below it to visit, only the null check.
			this.CheckNotNull(constantExpression, "expression");
		}

		public override void VisitBindingList(BindingListExpression bindingListExpression)
		{
			this.CheckNotNull(bindingListExpression, "expression");

			// All bindings are started before any is ended, so each binding's expression is
			// visited while the earlier ones are still open. For bindings A and B the order is
			// Start A, Start B, End A, End B, so ends run in the same order as starts, not in
			// reverse.
			foreach (ExpressionBinding binding in bindingListExpression.Bindings)
			{
				this.VisitBindingStart(binding);
			}

			foreach (ExpressionBinding binding in bindingListExpression.Bindings)
			{
				this.VisitBindingEnd(binding);
			}
		}

		public override void VisitRelation(RelationExpression relationExpression)
		{
			this.VisitUnary((UnaryNode)relationExpression);
		}

		public override void VisitFilter(FilterExpression filterExpression)
		{
			this.VisitUnary((UnaryNode)filterExpression);
		}

		public override void VisitProject(ProjectExpression projectExpression)
		{
			this.VisitUnary((UnaryNode)projectExpression);
		}

		public override void VisitSort(SortExpression sortExpression)
		{
			this.VisitUnary((UnaryNode)sortExpression);
		}

		public override void VisitNullaryNode(NullaryNode nullaryNode)
		{
			this.CheckNotNull(nullaryNode, "expression");
		}

		public override void VisitExpression(SqlExpression expression)
		{
			this.CheckNotNull(expression, "expression");
			// Fallback for any expression whose Visit method is not overridden; the message names
			// the runtime type.
			throw new NotSupportedException(string.Format("The specified expression is of an unsupported type: {0}.", expression.GetType().FullName));
		}

		public override void VisitJoin(JoinExpression joinExpression)
		{
			this.CheckNotNull(joinExpression, "expression");

			// The join condition is visited between the start and end of the input binding, so it
			// sees the bound input.
			this.VisitBindingStart(joinExpression.Input);
			this.VisitOperand(joinExpression.Condition);
			this.VisitBindingEnd(joinExpression.Input);
		}

		public override void VisitFunctionCall(FunctionArgsExpression functionExpression)
		{
			this.CheckNotNull(functionExpression, "expression");
			this.VisitList(functionExpression.Arguments);
		}

		public override void VisitSelectStatement(SelectExpression selectExpression)
		{
			this.CheckNotNull(selectExpression, "expression");

			// Fixed order: the input's source, then each grouping key (each started and ended at
			// once), then the VisitBindingBase hook, then the aggregates, then the
			// VisitBindingPostfix hook.
			this.VisitBindingTarget(selectExpression.Input);
			this.VisitBindings(selectExpression.Keys);
			this.VisitBindingBase(selectExpression.Input);
			this.VisitAggregateList(selectExpression.Aggregates);
			this.VisitBindingPostfix(selectExpression.Input);
		}

		public override void VisitBranch(BranchExpression branchExpression)
		{
			this.VisitBinary((BinaryNode)branchExpression);
		}

		public override void VisitGroupBy(GroupByExpression groupByExpression)
		{
			this.VisitUnary((UnaryNode)groupByExpression);
		}

		public override void VisitLimit(LimitExpression limitExpression)
		{
			this.VisitUnary((UnaryNode)limitExpression);
		}

		public override void VisitOffset(OffsetExpression offsetExpression)
		{
			this.VisitUnary((UnaryNode)offsetExpression);
		}

		public override void VisitApply(ApplyExpression applyExpression)
		{
			this.CheckNotNull(applyExpression, "expression");

			// Both sides are opened before the condition and closed afterwards, left before right
			// in both passes.
			this.VisitBindingStart(applyExpression.Left);
			this.VisitBindingStart(applyExpression.Right);
			this.VisitOperand(applyExpression.Condition);
			this.VisitBindingEnd(applyExpression.Left);
			this.VisitBindingEnd(applyExpression.Right);
		}

		public override void VisitLike(LikeExpression likeExpression)
		{
			this.CheckNotNull(likeExpression, "expression");
			// Input, pattern and escape are each sent through VisitOperand, which applies its null
			// check to every one, Escape included.
			this.VisitOperand(likeExpression.Input);
			this.VisitOperand(likeExpression.Pattern);
			this.VisitOperand(likeExpression.Escape);
		}

		public override void VisitIsNull(IsNullExpression isNullExpression)
		{
			this.CheckNotNull(isNullExpression, "expression");
			this.VisitOperand(isNullExpression.Check);
			this.VisitOperand(isNullExpression.Replacement);
		}

		public override void VisitNewInstance(NewInstanceExpression newInstanceExpression)
		{
			this.CheckNotNull(newInstanceExpression, "expression");
			this.VisitBindings(newInstanceExpression.Bindings);
		}

		public override void VisitDistinct(DistinctExpression distinctExpression)
		{
			this.VisitUnary((UnaryNode)distinctExpression);
		}

		public override void VisitVariable(VariableExpression variableExpression)
		{
			this.CheckNotNull(variableExpression, "expression");
		}

		public override void VisitDeref(DerefExpression derefExpression)
		{
			this.VisitUnary((UnaryNode)derefExpression);
		}

		public override void VisitRef(RefExpression refExpression)
		{
			this.VisitBinary((BinaryNode)refExpression);
		}

		public override void VisitParameter(ParameterExpression parameterExpression)
		{
			this.CheckNotNull(parameterExpression, "expression");
		}

		public override void VisitNot(NotExpression notExpression)
		{
			this.CheckNotNull(notExpression, "expression");

			this.VisitBindingStart(notExpression.Input);
			this.VisitOperand(notExpression.Predicate);
			this.VisitBindingEnd(notExpression.Input);
		}

		public override void VisitInstanceProperty(InstancePropertyExpression propertyExpression)
		{
			this.CheckNotNull(propertyExpression, "expression");

			// Instance is optional; when it is null only the property node itself is checked.
			if (propertyExpression.Instance != null)
				this.VisitOperand(propertyExpression.Instance);
		}

		public override void VisitIsEmpty(IsEmptyExpression isEmptyExpression)
		{
			this.CheckNotNull(isEmptyExpression, "expression");

			this.VisitBindingStart(isEmptyExpression.Input);
			this.VisitOperand(isEmptyExpression.Predicate);
			this.VisitBindingEnd(isEmptyExpression.Input);
		}

		public override void VisitTypeTest(TypeTestExpression typeTestExpression)
		{
			this.VisitUnary((UnaryNode)typeTestExpression);
		}

		public override void VisitCast(CastNode castNode)
		{
			this.VisitUnary((UnaryNode)castNode);
		}

		public override void VisitEntityRef(EntityRefExpression entityRefExpression)
		{
			this.CheckNotNull(entityRefExpression, "expression");
			this.VisitOperand(entityRefExpression.Target);
		}

		public override void VisitNullLiteral(NullLiteralExpression nullLiteralExpression)
		{
			this.CheckNotNull(nullLiteralExpression, "expression");
		}

		public override void VisitPropertyBinding(PropertyBindingExpression propertyBindingExpression)
		{
			this.CheckNotNull(propertyBindingExpression, "expression");

			this.VisitBindingStart(propertyBindingExpression.Input);

			// Sort keys are visited inside the input binding; Count is visited after the binding
			// is closed, so it is outside the input's scope.
			foreach (SortKey sortKey in propertyBindingExpression.SortKeys)
			{
				this.VisitOperand(sortKey.Key);
			}

			this.VisitBindingEnd(propertyBindingExpression.Input);
			this.VisitOperand(propertyBindingExpression.Count);
		}

		public override void VisitFunctionBinding(FunctionBindingExpression functionBindingExpression)
		{
			this.CheckNotNull(functionBindingExpression, "expression");

			this.VisitBindingStart(functionBindingExpression.Input);

			// Same scoping as VisitPropertyBinding, but with no count operand.
			for (int i = 0; i < functionBindingExpression.SortKeys.Count; i++)
			{
				this.VisitOperand(functionBindingExpression.SortKeys[i].Key);
			}

			this.VisitBindingEnd(functionBindingExpression.Input);
		}

		public override void VisitAggregate(AggregateExpression aggregateExpression)
		{
			this.VisitUnary((UnaryNode)aggregateExpression);
		}

		public override void VisitUnionAll(UnionAllExpression unionAllExpression)
		{
			this.VisitBinary((BinaryNode)unionAllExpression);
		}

		public override void VisitParameterRef(ParameterRefExpression parameterRefExpression)
		{
			this.CheckNotNull(parameterRefExpression, "expression");
		}

		/// <summary>
		/// An aggregate item contributes only its argument list to the walk.
		/// </summary>
		public virtual void VisitAggregateItem(AggregateItem aggregate)
		{
			this.CheckNotNull(aggregate, "aggregate");
			this.VisitList(aggregate.Arguments);
		}

		public virtual void VisitAggregateList(IList<AggregateItem> aggregates)
		{
			// The loop visits items in list order; an empty list visits nothing.
			this.CheckNotNull(aggregates, "aggregates");

			for (int i = 0; i < aggregates.Count; i++)
			{
				this.VisitAggregateItem(aggregates[i]);
			}
		}

		protected virtual void VisitBinary(BinaryNode binaryNode)
		{
			this.CheckNotNull(binaryNode, "expression");

			// Left is always visited before Right.
			this.VisitOperand(binaryNode.Left);
			this.VisitOperand(binaryNode.Right);
		}

		/// <summary>
		/// Public, non-virtual entry point for a child node: Accept dispatches back into the Visit
		/// overload for the node's concrete type.
		/// </summary>
		public void VisitOperand(SqlExpression expression)
		{
			this.CheckNotNull(expression, "expression");

			expression.Accept(this);
		}

		/// <summary>
		/// Empty hook that pairs with VisitBindingStart; override it to close whatever a start
		/// opened.
		/// </summary>
		protected virtual void VisitBindingEnd(ExpressionBinding binding)
		{
		}

		protected virtual void VisitBindingStart(ExpressionBinding binding)
		{
			this.CheckNotNull(binding, "binding");

			// Only the bound expression is visited; the matching VisitBindingEnd is left to the
			// caller.
			this.VisitOperand(binding.Expression);
		}

		public void VisitList(IList<SqlExpression> expressionList)
		{
			this.CheckNotNull(expressionList, "expressionList");

			for (int i = 0; i < expressionList.Count; i++)
			{
				this.VisitOperand(expressionList[i]);
			}
		}

		public void VisitBindings(IList<ExpressionBinding> expressionBindingList)
		{
			this.CheckNotNull(expressionBindingList, "expressionBindingList");

			// Unlike VisitBindingList, each binding is started and ended right away, so no two
			// bindings are open together.
			for (int i = 0; i < expressionBindingList.Count; i++)
			{
				ExpressionBinding expressionBinding = expressionBindingList[i];
				this.VisitBindingStart(expressionBinding);
				this.VisitBindingEnd(expressionBinding);
			}
		}

		/// <summary>
		/// Empty hook called by VisitSelectStatement after the keys and before the aggregates.
		/// </summary>
		protected virtual void VisitBindingBase(BindingBase binding)
		{
		}

		/// <summary>
		/// Empty hook called by VisitSelectStatement after the aggregates.
		/// </summary>
		protected virtual void VisitBindingPostfix(BindingBase binding)
		{
		}

		protected virtual void VisitBindingTarget(BindingBase binding)
		{
			this.CheckNotNull(binding, "binding");

			// Visits the binding's Input, which VisitSelectStatement uses as the first step of the
			// walk.
			this.VisitOperand(binding.Input);
		}

		protected virtual void VisitListBody(ExpressionListBase listExpression)
		{
			this.CheckNotNull(listExpression, "expression");

			this.VisitList(listExpression.Items);
		}

		protected virtual void VisitUnary(UnaryNode unaryNode)
		{
			this.CheckNotNull(unaryNode, "expression");

			this.VisitOperand(unaryNode.Operand);
		}

		public override void VisitLiteral(LiteralNode literalNode)
		{
			this.CheckNotNull(literalNode, "expression");
		}

		public override void VisitNestedCollection(NestedCollection nestedCollection)
		{
			this.CheckNotNull(nestedCollection, "expression");

			this.VisitOperand(nestedCollection.Source);
			// OfType keeps only elements that are SqlExpression and drops nulls and other types;
			// ToList copies them into a new list for VisitList.
			this.VisitList(nestedCollection.Elements.OfType<SqlExpression>().ToList());
		}

		public override void VisitPair(PairExpression pairExpression)
		{
			this.CheckNotNull(pairExpression, "expression");

			// Both parts are cast to SqlExpression; a part of another type throws
			// InvalidCastException.
			this.VisitOperand((SqlExpression)pairExpression.First);
			this.VisitOperand((SqlExpression)pairExpression.Second);
		}
	}

}
