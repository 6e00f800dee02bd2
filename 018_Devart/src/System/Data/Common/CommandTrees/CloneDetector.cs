/*
 * Walks a SelectExpression with the inherited visitor and records in IsCloned whether it meets any
 * cast, constant, function, LIKE, null, parameter or alias-less table node. Call Find, then read
 * IsCloned.
 */
using System.Linq.Expressions;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Query.Expressions;

namespace System.Data.Common.CommandTrees
{
  internal class CloneDetector : DbExpressionRelinqer
  {
    /// <summary>
    /// Starts false and is only ever set to true, so a reused instance keeps reporting true after
    /// any earlier hit. Create one per check.
    /// </summary>
    private bool _isCloned;

    public CloneDetector() { }

    /// <summary>
    /// Visits e only to update IsCloned. The expression returned by Visit is discarded.
    /// </summary>
    public void Find(SelectExpression e)
    {
      Visit(e);
    }

    public bool IsCloned
    {
      get { return _isCloned; }
      private set { _isCloned = value; }
    }

    public override Expression VisitSelect(SelectExpression e)
    {
      return base.VisitSelect(e);
    }

    /// <summary>
    /// Each of these overrides sets the flag and returns the node unchanged without visiting its
    /// children, since one hit settles the answer.
    /// </summary>
    public override Expression VisitCast(DbCastExpression e)
    {
      IsCloned = true;
      return e;
    }

    public override Expression VisitConstant(DbConstantExpression e)
    {
      IsCloned = true;
      return e;
    }

    public override Expression VisitFunction(DbFunctionExpression e)
    {
      IsCloned = true;
      return e;
    }

    public override Expression VisitLike(DbLikeExpression e)
    {
      IsCloned = true;
      return e;
    }

    public override Expression VisitNull(DbNullExpression e)
    {
      IsCloned = true;
      return e;
    }

    public override Expression VisitParameter(DbParameterReferenceExpression e)
    {
      IsCloned = true;
      return e;
    }

    public override Expression VisitTable(DbAliaslessTableExpression e)
    {
      IsCloned = true;
      return e;
    }
  }
}
