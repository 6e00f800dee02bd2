// Own code: the walker over the SQL statement tree (Devart.Common.Entity); each node's Accept calls its Visit method.
namespace Devart.Common.Entity
{
    /// <summary>
    /// Every virtual Visit method defaults to VisitExpression. A subclass must implement
    /// VisitExpression and overrides only the nodes it handles differently.
    /// </summary>
    internal abstract class SqlTreeVisitor
    {
        public abstract void VisitExpression(SqlExpression expression);

        public virtual void VisitCommandTree(CommandTreeNode node)
        {
            VisitExpression(node);
        }

        public virtual void VisitSetClause(RowSetExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitListExpression(ExpressionListBase node)
        {
            VisitExpression(node);
        }

        public virtual void VisitCaseExpression(CaseExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitCastExpression(CastExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitComparisonExpression(ComparisonExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitConstantExpression(ConstantExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitBindingList(BindingListExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitRelation(RelationExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitFilter(FilterExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitProject(ProjectExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitSort(SortExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitNullaryNode(NullaryNode node)
        {
            VisitExpression(node);
        }

        public virtual void VisitJoin(JoinExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitFunctionCall(FunctionArgsExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitSelectStatement(SelectExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitBranch(BranchExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitGroupBy(GroupByExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitLimit(LimitExpression node)
        {
            VisitExpression(node);
        }

        /// <summary>
        /// Shares the name VisitLimit with the LimitExpression overload. C# picks between them by
        /// the argument's compile-time type, so overriding one leaves the other as it is.
        /// </summary>
        public virtual void VisitLimit(IsNullExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitOffset(OffsetExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitApply(ApplyExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitLike(LikeExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitIsNull(IsNullExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitNewInstance(NewInstanceExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitDistinct(DistinctExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitDistinct(NegationExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitVariable(VariableExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitVariable(NullExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitDeref(DerefExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitRef(RefExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitRef(OrExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitParameter(ParameterExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitNot(NotExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitInstanceProperty(InstancePropertyExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitIsEmpty(IsEmptyExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitTypeTest(TypeTestExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitCast(CastNode node)
        {
            VisitExpression(node);
        }

        public virtual void VisitEntityRef(EntityRefExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitNullLiteral(NullLiteralExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitPropertyBinding(PropertyBindingExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitFunctionBinding(FunctionBindingExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitAggregate(AggregateExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitUnionAll(UnionAllExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitParameterRef(ParameterRefExpression node)
        {
            VisitExpression(node);
        }

        public virtual void VisitLiteral(LiteralNode node)
        {
            VisitExpression(node);
        }

        public virtual void VisitNestedCollection(NestedCollection node)
        {
            VisitExpression(node);
        }

        public virtual void VisitPair(PairExpression node)
        {
            VisitExpression(node);
        }

        /// <summary>
        /// Goes through the virtual VisitComparisonExpression, so one override there catches
        /// comparisons reached by either path.
        /// </summary>
        public void Visit(ComparisonExpression node)
        {
            VisitComparisonExpression(node);
        }

        /// <summary>
        /// This method and the next two are not virtual. ColumnNode, ParameterNode and EntityBase
        /// always go straight from them to VisitExpression.
        /// </summary>
        public void Visit(ColumnNode node)
        {
            VisitExpression(node);
        }

        public void Visit(ParameterNode node)
        {
            VisitExpression(node);
        }

        public void Visit(EntityBase node)
        {
            VisitExpression(node);
        }

        /// <summary>
        /// Throws ArgumentNullException carrying name when value is null; any other value passes.
        /// </summary>
        protected void CheckNotNull(object value, string name)
        {
            if (value == null)
                throw new System.ArgumentNullException(name);
        }
    }
}
