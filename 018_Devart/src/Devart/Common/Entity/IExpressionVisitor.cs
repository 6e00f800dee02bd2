/*
 * Declares one visit method for each of seven custom database expression types. Each method
 * returns a LINQ Expression, so a visitor can hand back a replacement for the node it visits, and
 * an implementer must handle all seven.
 */
using System.Linq.Expressions;

namespace Devart.Common.Entity
{
  internal interface IExpressionVisitor
  {
    Expression VisitFunction(DbFunctionExpression expression);

    Expression VisitTable(DbAliaslessTableExpression expression);

    Expression VisitCast(DbCastExpression expression);

    Expression VisitConstant(DbConstantExpression expression);

    Expression VisitLike(DbLikeExpression expression);

    Expression VisitNull(DbNullExpression expression);

    Expression VisitParameter(DbParameterReferenceExpression expression);
  }
}
