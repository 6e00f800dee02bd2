/*
 * Supplies a base expression visitor whose defaults walk both EF Core SQL nodes and the provider's
 * own Db expression nodes. Leaf nodes are left as they are, and composite nodes are descended
 * into. Subclasses override only the node kinds they rewrite and rely on these defaults to reach
 * the rest. Joins, EXISTS, CASE and SQL LIKE return a new node when a child comes back changed and
 * the original otherwise. SELECT and the Db cast, function and LIKE nodes are updated in place and
 * returned as the same instance, so callers must use the return value, which may be a different
 * object.
 */
using System;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Remotion.Linq;
using Remotion.Linq.Parsing;

using Microsoft.EntityFrameworkCore.Query.Internal;
using Microsoft.EntityFrameworkCore.Query.Expressions;
using Microsoft.EntityFrameworkCore.Query.Sql.Internal;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.Query.ExpressionVisitors.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Internal;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Query.Expressions.Internal;
using Microsoft.EntityFrameworkCore.Query.Sql;
using Microsoft.EntityFrameworkCore.Query.ExpressionTranslators;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore.Infrastructure;

using Devart.Data.SQLite;
using Devart.Common.Entity;

namespace System.Data.Common.CommandTrees
{
  /// <summary>
  /// Abstract, so only derived visitors are created, and every method is virtual so each can be
  /// overridden on its own.
  /// </summary>
  internal abstract class DbExpressionRelinqer : RelinqExpressionVisitor, ISqlExpressionVisitor, IExpressionVisitor
  {
    protected DbExpressionRelinqer()
      : base()
    {
    }

    #region ISqlExpressionVisitor

    /// <summary>
    /// Leaf default that returns the node untouched; column, alias, parameter, table, FROM SQL, IN,
    /// SQL function, string compare and explicit cast nodes are not descended into here.
    /// </summary>
    public virtual Expression VisitColumn(ColumnExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitAlias(AliasExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitPropertyParameter(PropertyParameterExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitTable(TableExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitFromSql(FromSqlExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitIn(InExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitSqlFunction(SqlFunctionExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitStringCompare(StringCompareExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitExplicitCast(ExplicitCastExpression expression)
    {
      return expression;
    }

    /// <summary>
    /// Mutates the select itself: changed projection items are written back by index and a changed
    /// predicate is assigned, so the same instance is always returned.
    /// </summary>
    public virtual Expression VisitSelect(SelectExpression expression)
    {
      // visit projection
      for (int i = 0; i < expression.Projection.Count; i++)
      {
        Expression initial = expression.Projection[i];
        Expression updated = Visit(initial);
        if (updated != initial)
          ((IList<Expression>)expression.Projection)[i] = updated;
      }

      // visit predicate
      if (expression.Predicate != null)
      {
        Expression updated = Visit(expression.Predicate);
        if (updated != expression.Predicate)
          expression.Predicate = updated;
      }

      // Only tables that are themselves selects are visited, and the value Visit returns is not
      // stored, so a nested select changes only through in-place edits like the ones above.
      foreach (var table in expression.Tables)
      {
        if (table is SelectExpression)
          Visit(table);
      }

      return expression;
    }

    public virtual Expression VisitInnerJoin(InnerJoinExpression expression)
    {
      // The cast throws InvalidCastException if a visitor returns something other than a
      // TableExpressionBase for the joined table.
      TableExpressionBase tableExpression = (TableExpressionBase)Visit(expression.TableExpression);
      if (tableExpression != expression.TableExpression)
      {
        // The join is rebuilt only when its table comes back as a different object, and the
        // predicate is copied to the new node without being visited.
        InnerJoinExpression newInnerJoinExpression = new InnerJoinExpression(tableExpression);
        newInnerJoinExpression.Predicate = expression.Predicate;
        return newInnerJoinExpression;
      }
      
      return expression;
    }

    public virtual Expression VisitLeftOuterJoin(LeftOuterJoinExpression expression)
    {
      TableExpressionBase tableExpression = (TableExpressionBase)Visit(expression.TableExpression);
      if (tableExpression != expression.TableExpression)
      {
        // Same rule as the inner join: a new node when the table changed, with the predicate
        // carried over unvisited.
        LeftOuterJoinExpression newLeftOuterJoinExpression = new LeftOuterJoinExpression(tableExpression);
        newLeftOuterJoinExpression.Predicate = expression.Predicate;
        return newLeftOuterJoinExpression;
      }

      return expression;
    }

    public virtual Expression VisitCrossJoin(CrossJoinExpression expression)
    {
      // A cross join has no predicate to carry, so only the table decides whether a new node is
      // built; the lateral form below follows the same rule.
      TableExpressionBase tableExpression = (TableExpressionBase)Visit(expression.TableExpression);
      if (tableExpression != expression.TableExpression)
        return new CrossJoinExpression(tableExpression);
      return expression;
    }

    public virtual Expression VisitExists(ExistsExpression expression)
    {
      // The cast throws InvalidCastException if a visitor returns another node type for the
      // subquery.
      SelectExpression subquery = (SelectExpression)Visit(expression.Subquery);
      if (subquery != expression.Subquery)
        return new ExistsExpression(subquery);
      return expression;
    }

    public virtual Expression VisitIsNull(IsNullExpression expression)
    {
      return expression;
    }

    /// <summary>
    /// Visits match, pattern and, when present, the escape character; a rebuilt node takes the
    /// two-argument form when there is no escape and the three-argument form otherwise.
    /// </summary>
    public virtual Expression VisitLike(LikeExpression expression)
    {
      Expression match = Visit(expression.Match);
      Expression pattern = Visit(expression.Pattern);
      Expression newEscapeChar = expression.EscapeChar == null ? null : Visit(expression.EscapeChar);

      if (match != expression.Match || pattern != expression.Pattern || (newEscapeChar != null && pattern != expression.EscapeChar))
        if (newEscapeChar == null)
          expression = new LikeExpression(match, pattern);
        else
          expression = new LikeExpression(match, pattern, newEscapeChar);

      return expression;
    }

    public virtual Expression VisitColumnReference(ColumnReferenceExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitCrossJoinLateral(CrossJoinLateralExpression expression)
    {
      TableExpressionBase tableExpression = (TableExpressionBase)Visit(expression.TableExpression);
      if (tableExpression != expression.TableExpression)
        return new CrossJoinLateralExpression(tableExpression);
      return expression;
    }

    public virtual Expression VisitSqlFragment(SqlFragmentExpression expression)
    {
      return expression;
    }

    /// <summary>
    /// Tracks changes to the operand, the WHEN clauses and ELSE. With three clauses where only the
    /// second changes, the list holds the original first, a new second and the original third, and
    /// a new CaseExpression is returned.
    /// </summary>
    public virtual Expression VisitCase(CaseExpression expression)
    {
      bool changed = false;
      Expression operand = Visit(expression.Operand);
      if (operand != expression.Operand)
        changed = true;

      var whenClauses = new List<CaseWhenClause>(expression.WhenClauses.Count);
      foreach (var clause in expression.WhenClauses)
      {
        var test = Visit(clause.Test);
        var result = Visit(clause.Result);

        if (test != clause.Test || result != clause.Result)
        {
          whenClauses.Add(new CaseWhenClause(test, result));
          changed = true;
        }
        else
        {
          whenClauses.Add(clause);
        }
      }

      // ELSE is optional; when it is absent newElse stays null, and a rebuilt node has no ELSE
      // either.
      Expression newElse = null;
      if (expression.ElseResult != null)
      {
        newElse = Visit(expression.ElseResult);
        if (newElse != expression.ElseResult)
          changed = true;
      }

      if (changed)
      {
        return new CaseExpression(operand, whenClauses, newElse);
      }
      else
      {
        return expression;
      }
    }
    #endregion

    /// <summary>
    /// This and the Db methods below overwrite children in place without comparing, so the same
    /// instance is returned even when nothing changed.
    /// </summary>
    public virtual Expression VisitCast(DbCastExpression expression)
    {
      expression.Argument = Visit(expression.Argument);
      return expression;
    }

    public virtual Expression VisitConstant(DbConstantExpression expression)
    {
      return expression;
    }

    /// <summary>
    /// Each argument slot is replaced by its visited value, left to right.
    /// </summary>
    public virtual Expression VisitFunction(DbFunctionExpression expression)
    {
      for (int i = 0; i < expression.Arguments.Count; i++)
      {
        expression.Arguments[i] = Visit(expression.Arguments[i]);
      }
      return expression;
    }

    public virtual Expression VisitLike(DbLikeExpression expression)
    {
      expression.Argument = Visit(expression.Argument);
      expression.Pattern = Visit(expression.Pattern);
      
      // Escape is optional, so it is visited only when set and a null escape stays null.
      if (expression.Escape != null)
      {
        expression.Escape = Visit(expression.Escape);
      }
      return expression;
    }

    public virtual Expression VisitNull(DbNullExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitParameter(DbParameterReferenceExpression expression)
    {
      return expression;
    }

    public virtual Expression VisitTable(DbAliaslessTableExpression expression)
    {
      return expression;
    }
  }
}
