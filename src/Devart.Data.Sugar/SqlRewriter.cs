// Own code: 066's rewriters override public Visit methods (and name a few of them otherwise) where the layer's
// rewriter has internal ones; this joins them: the layer's dispatch reaches the public methods through the bridge,
// and each public method's own work is the layer's.
using Devart.Data.Expressions;

namespace Devart.Data.Sugar
{
  /// <summary>
  /// The layer's internal Visit methods are overridden here, and SqlRewriter hides them with public
  /// ones of the same names. C# cannot override and hide one signature in the same class, so the
  /// two halves live in two classes.
  /// </summary>
  internal abstract class SqlRewriterBridge : Devart.Data.Expressions.SqlRewriter
  {
    /// <summary>
    /// The override calls OnVisitSelect, which SqlRewriter sends to its public VisitSelect. A
    /// subclass that overrides the public method therefore changes what the layer's dispatch runs,
    /// and every Visit pair below follows the same route.
    /// </summary>
    internal override SqlExpression VisitSelect(SqlSelect node) { return OnVisitSelect(node); }
    protected abstract SqlExpression OnVisitSelect(SqlSelect node);
    /// <summary>
    /// Each Base method must call base, the layer's own work. Calling VisitSelect instead would
    /// come back through the override and OnVisitSelect to the public method, and recurse without
    /// end.
    /// </summary>
    protected SqlExpression BaseVisitSelect(SqlSelect node) { return base.VisitSelect(node); }
    internal override SqlExpression VisitTable(SqlTable node) { return OnVisitTable(node); }
    protected abstract SqlExpression OnVisitTable(SqlTable node);
    protected SqlExpression BaseVisitTable(SqlTable node) { return base.VisitTable(node); }
    internal override SqlExpression VisitColumn(SqlColumn node) { return OnVisitColumn(node); }
    protected abstract SqlExpression OnVisitColumn(SqlColumn node);
    protected SqlExpression BaseVisitColumn(SqlColumn node) { return base.VisitColumn(node); }
    internal override SqlExpression VisitAggregateFunction(SqlAggregateFunction node) { return OnVisitAggregateFunction(node); }
    protected abstract SqlExpression OnVisitAggregateFunction(SqlAggregateFunction node);
    protected SqlExpression BaseVisitAggregateFunction(SqlAggregateFunction node) { return base.VisitAggregateFunction(node); }
    internal override SqlExpression VisitOrderItem(OrderItem node) { return OnVisitOrderItem(node); }
    protected abstract SqlExpression OnVisitOrderItem(OrderItem node);
    protected SqlExpression BaseVisitOrderItem(OrderItem node) { return base.VisitOrderItem(node); }
    internal override SqlExpression VisitLimit(SqlLimit node) { return OnVisitLimit(node); }
    protected abstract SqlExpression OnVisitLimit(SqlLimit node);
    protected SqlExpression BaseVisitLimit(SqlLimit node) { return base.VisitLimit(node); }
    internal override SqlExpression VisitLike(SqlLike node) { return OnVisitLike(node); }
    protected abstract SqlExpression OnVisitLike(SqlLike node);
    protected SqlExpression BaseVisitLike(SqlLike node) { return base.VisitLike(node); }
    internal override SqlExpression VisitIn(SqlIn node) { return OnVisitIn(node); }
    protected abstract SqlExpression OnVisitIn(SqlIn node);
    protected SqlExpression BaseVisitIn(SqlIn node) { return base.VisitIn(node); }
    internal override SqlExpression VisitBinary(SqlBinary node) { return OnVisitBinary(node); }
    protected abstract SqlExpression OnVisitBinary(SqlBinary node);
    protected SqlExpression BaseVisitBinary(SqlBinary node) { return base.VisitBinary(node); }
    internal override SqlExpression VisitUnary(SqlUnary node) { return OnVisitUnary(node); }
    protected abstract SqlExpression OnVisitUnary(SqlUnary node);
    protected SqlExpression BaseVisitUnary(SqlUnary node) { return base.VisitUnary(node); }
    internal override SqlExpression VisitBetween(SqlBetween node) { return OnVisitBetween(node); }
    protected abstract SqlExpression OnVisitBetween(SqlBetween node);
    protected SqlExpression BaseVisitBetween(SqlBetween node) { return base.VisitBetween(node); }
    internal override SqlExpression VisitJoin(SqlJoin node) { return OnVisitJoin(node); }
    protected abstract SqlExpression OnVisitJoin(SqlJoin node);
    protected SqlExpression BaseVisitJoin(SqlJoin node) { return base.VisitJoin(node); }
    internal override SqlExpression VisitUnion(SqlUnion node) { return OnVisitUnion(node); }
    protected abstract SqlExpression OnVisitUnion(SqlUnion node);
    protected SqlExpression BaseVisitUnion(SqlUnion node) { return base.VisitUnion(node); }
    internal override SqlExpression VisitCase(SqlCase node) { return OnVisitCase(node); }
    protected abstract SqlExpression OnVisitCase(SqlCase node);
    protected SqlExpression BaseVisitCase(SqlCase node) { return base.VisitCase(node); }
    internal override SqlExpression VisitExists(SqlExists node) { return OnVisitExists(node); }
    protected abstract SqlExpression OnVisitExists(SqlExists node);
    protected SqlExpression BaseVisitExists(SqlExists node) { return base.VisitExists(node); }
    internal override SqlExpression VisitConstant(SqlConstant node) { return OnVisitConstant(node); }
    protected abstract SqlExpression OnVisitConstant(SqlConstant node);
    protected SqlExpression BaseVisitConstant(SqlConstant node) { return base.VisitConstant(node); }
    internal override SqlExpression VisitNull(SqlNull node) { return OnVisitNull(node); }
    protected abstract SqlExpression OnVisitNull(SqlNull node);
    protected SqlExpression BaseVisitNull(SqlNull node) { return base.VisitNull(node); }
  }

  /// <summary>
  /// Subclasses override the public Visit methods. By default each one does the layer's work
  /// through its Base method, and each OnVisit override routes the layer's dispatch to the public
  /// one.
  /// </summary>
  internal abstract class SqlRewriter : SqlRewriterBridge
  {
    // Clears what a rewrite keeps between visits; runs on Dispose.
    public virtual void ReleaseState()
    {
    }

    /// <summary>
    /// ReleaseState runs before the layer's Dispose, so a subclass clears its own state first.
    /// </summary>
    public override void Dispose()
    {
      ReleaseState();
      base.Dispose();
    }

    /// <summary>
    /// This method is not virtual and calls BaseVisitColumn directly. A call made through this name
    /// never reaches an override of VisitColumnRef; only the layer's dispatch through OnVisitColumn
    /// does.
    /// </summary>
    internal new SqlNode VisitColumn(SqlColumn node)
    {
      return BaseVisitColumn(node);
    }

    public new virtual SqlNode VisitSelect(SqlSelect node) { return BaseVisitSelect(node); }
    protected override SqlExpression OnVisitSelect(SqlSelect node) { return VisitSelect(node); }
    public new virtual SqlNode VisitTable(SqlTable node) { return BaseVisitTable(node); }
    protected override SqlExpression OnVisitTable(SqlTable node) { return VisitTable(node); }
    /// <summary>
    /// Column visits go public under this name, and the layer's dispatch reaches it through
    /// OnVisitColumn.
    /// </summary>
    public virtual SqlNode VisitColumnRef(SqlColumn node) { return BaseVisitColumn(node); }
    protected override SqlExpression OnVisitColumn(SqlColumn node) { return VisitColumnRef(node); }
    /// <summary>
    /// Aggregate functions go public under this name, reached through OnVisitAggregateFunction.
    /// </summary>
    public virtual SqlNode VisitAggregate(SqlAggregateFunction node) { return BaseVisitAggregateFunction(node); }
    protected override SqlExpression OnVisitAggregateFunction(SqlAggregateFunction node) { return VisitAggregate(node); }
    public new virtual SqlNode VisitOrderItem(OrderItem node) { return BaseVisitOrderItem(node); }
    protected override SqlExpression OnVisitOrderItem(OrderItem node) { return VisitOrderItem(node); }
    public new virtual SqlNode VisitLimit(SqlLimit node) { return BaseVisitLimit(node); }
    protected override SqlExpression OnVisitLimit(SqlLimit node) { return VisitLimit(node); }
    public new virtual SqlNode VisitLike(SqlLike node) { return BaseVisitLike(node); }
    protected override SqlExpression OnVisitLike(SqlLike node) { return VisitLike(node); }
    public new virtual SqlNode VisitIn(SqlIn node) { return BaseVisitIn(node); }
    protected override SqlExpression OnVisitIn(SqlIn node) { return VisitIn(node); }
    public new virtual SqlNode VisitBinary(SqlBinary node) { return BaseVisitBinary(node); }
    protected override SqlExpression OnVisitBinary(SqlBinary node) { return VisitBinary(node); }
    public new virtual SqlNode VisitUnary(SqlUnary node) { return BaseVisitUnary(node); }
    protected override SqlExpression OnVisitUnary(SqlUnary node) { return VisitUnary(node); }
    public new virtual SqlNode VisitBetween(SqlBetween node) { return BaseVisitBetween(node); }
    protected override SqlExpression OnVisitBetween(SqlBetween node) { return VisitBetween(node); }
    public new virtual SqlNode VisitJoin(SqlJoin node) { return BaseVisitJoin(node); }
    protected override SqlExpression OnVisitJoin(SqlJoin node) { return VisitJoin(node); }
    public new virtual SqlNode VisitUnion(SqlUnion node) { return BaseVisitUnion(node); }
    protected override SqlExpression OnVisitUnion(SqlUnion node) { return VisitUnion(node); }
    public new virtual SqlNode VisitCase(SqlCase node) { return BaseVisitCase(node); }
    protected override SqlExpression OnVisitCase(SqlCase node) { return VisitCase(node); }
    public new virtual SqlNode VisitExists(SqlExists node) { return BaseVisitExists(node); }
    protected override SqlExpression OnVisitExists(SqlExists node) { return VisitExists(node); }
    public new virtual SqlNode VisitConstant(SqlConstant node) { return BaseVisitConstant(node); }
    protected override SqlExpression OnVisitConstant(SqlConstant node) { return VisitConstant(node); }
    public new virtual SqlNode VisitNull(SqlNull node) { return BaseVisitNull(node); }
    protected override SqlExpression OnVisitNull(SqlNull node) { return VisitNull(node); }
  }
}
