/*
 * Produces a copy of a filter expression that keeps only comparisons between a plain column and a
 * value, unary operators over these, logical combinations of them, LIKE with a constant pattern,
 * IN over a value list, and BETWEEN rewritten as two comparisons. RewriteColumnOnly creates a
 * ColumnFilterVisitor, sets whether parameters may stand in for values, and visits the root. Every
 * visit override returns null for a node it cannot rebuild. The composite handlers return null as
 * soon as any child does, so one unsupported piece anywhere makes the whole result null. Accepted
 * nodes are rebuilt as new objects filled from Clone() results.
 */
using System;
using System.Collections.Generic;
using Devart.Common;
using Devart.Data.Expressions;
using Devart.Data.SQLite;

namespace Devart.Data.Salesforce
{
  internal static class ExpressionColumnRewriter
  {
    /// <summary>
    /// Returns null when any part of the expression falls outside the accepted shapes;
    /// parametersMergeable decides whether a parameter is accepted where a constant could stand on
    /// the right of a column comparison or in an IN list.
    /// </summary>
    internal static SqlExpression RewriteColumnOnly(SqlExpression expression, bool parametersMergeable)
    {
      // The flag must be set before Visit because VisitBinary and VisitIn read it during the walk;
      // the visitor is disposed after the single Visit call.
      using (var visitor = new ColumnFilterVisitor())
      {
        visitor.allowParameters = parametersMergeable;
        return visitor.Visit(expression);
      }
    }

    private sealed class ColumnFilterVisitor : SqlTransformVisitor
    {
      /// <summary>
      /// When false, a parameter compared with a column or listed in an IN makes that node
      /// rejected.
      /// </summary>
      internal bool allowParameters;

      /// <summary>
      /// Returns null for a column marked as an expression, so computed columns are never kept. The
      /// explicit cast throws InvalidCastException for a node that is not an SqlColumn, which is
      /// why callers check Type first.
      /// </summary>
      private SqlColumn CloneColumn(SqlExpression expression)
      {
        var column = (SqlColumn)expression;
        if (column.IsExpression)
          return null;
        else
          return (SqlColumn)column.Clone();
      }

      /// <summary>
      /// This override and the other one-line overrides below reject their node kind outright;
      /// callers turn that null into rejection of the enclosing expression.
      /// </summary>
      protected override SqlExpression VisitCoreFunction(SqlCoreFunction expression)
      {
        return null;
      }

      /// <summary>
      /// Accepts three shapes: two nested binary or unary operands, such as (a = 1) AND (b &lt; 2),
      /// each visited recursively; a column on the left with a constant or null on the right, or a
      /// parameter when allowed; and a constant or null on the left with a column on the right,
      /// which gets swapped.
      /// </summary>
      protected override SqlExpression VisitBinary(SqlBinary expression)
      {
        var left = expression.Left.Type;
        var right = expression.Right.Type;
        SqlExpression left2 = null;
        SqlExpression right2 = null;
        BinaryOperation operation = expression.Operation;
        switch (left)
        {
          case SqlExpressionType.Binary:
          case SqlExpressionType.Unary:
            if (right != SqlExpressionType.Binary && right != SqlExpressionType.Unary)
              return null;

            // Both sides must rebuild, so an AND with one unsupported side is rejected as a whole
            // rather than narrowed to the other side.
            left2 = Visit(expression.Left);
            if (left2 == null)
              return null;
            right2 = Visit(expression.Right);
            if (right2 == null)
              return null;
            break;

          case SqlExpressionType.Column:
            if ((right != SqlExpressionType.Constant && right != SqlExpressionType.Null) &&
              (!this.allowParameters || (right != SqlExpressionType.Parameter)))
              return null;

            left2 = CloneColumn(expression.Left);
            if (left2 == null)
              return null;
            right2 = (SqlExpression)expression.Right.Clone();
            break;

          case SqlExpressionType.Constant:
          case SqlExpressionType.Null:
            if (right != SqlExpressionType.Column)
              return null;

            // The column is moved to the left and the operator is mirrored, so an asymmetric
            // comparison such as 5 < col reads afterwards as col > 5.
            left2 = CloneColumn(expression.Right);
            if (left2 == null)
              return null;
            right2 = (SqlExpression)expression.Left.Clone();
            operation = FilterSanitizer.MirrorOperation(operation);
            break;

          // Any other left operand type, including a parameter, rejects the node.
          default:
            return null;
        }

        // A new node is built instead of changing the visited one; the operation is copied as is,
        // mirrored only in the swapped case.
        SqlBinary result = new SqlBinary();
        result.Operation = operation;
        result.Left = left2;
        result.Right = right2;
        return result;
      }

      /// <summary>
      /// Rebuilds a unary node whose argument is a plain column or a nested binary or unary node
      /// that itself rebuilds; any other argument, such as a constant, rejects it.
      /// </summary>
      protected override SqlExpression VisitUnary(SqlUnary unary)
      {
        SqlExpression expression = null;
        SqlExpressionType argtype = unary.Argument.Type;
        switch (argtype)
        {
          case SqlExpressionType.Column:
            expression = CloneColumn(unary.Argument);
            if (expression == null)
              return null;
            break;

          case SqlExpressionType.Binary:
          case SqlExpressionType.Unary:
            expression = Visit(unary.Argument);
            if (expression == null)
              return null;
            break;

          default:
            return null;
        }
        SqlUnary result = new SqlUnary();
        result.Operation = unary.Operation;
        result.Argument = expression;
        return result;
      }

      protected override SqlExpression VisitConstant(SqlConstant expression)
      {
        return null;
      }

      protected override SqlExpression VisitParameter(SqlParameter expression)
      {
        return null;
      }

      /// <summary>
      /// A bare column reached through Visit is rejected; columns are accepted only when a parent
      /// handler inspects and clones them directly.
      /// </summary>
      protected override SqlExpression VisitColumn(SqlColumn expression)
      {
        return null;
      }

      protected override SqlExpression VisitAggregateFunction(SqlAggregateFunction expression)
      {
        return null;
      }

      protected override SqlExpression VisitSelect(SqlSelect expression)
      {
        return null;
      }

      protected override SqlExpression VisitCase(SqlCase expression)
      {
        return null;
      }

      protected override SqlExpression VisitNull(SqlNull expression)
      {
        return null;
      }

      protected override SqlExpression VisitJoin(SqlJoin expression)
      {
        return null;
      }

      protected override SqlExpression VisitTable(SqlTable expression)
      {
        return null;
      }

      protected override SqlExpression VisitUnion(SqlUnion expression)
      {
        return null;
      }

      protected override SqlExpression VisitExists(SqlExists expression)
      {
        return null;
      }

      protected override SqlExpression VisitLimit(SqlLimit expression)
      {
        return null;
      }

      /// <summary>
      /// Kept only as column LIKE constant without ESCAPE: Name LIKE 'A%' is rebuilt, while an
      /// ESCAPE clause, a non-constant pattern or a computed column returns null.
      /// </summary>
      protected override SqlExpression VisitLike(SqlLike expression)
      {
        if (expression.Escape != null)
          return null;
        if (expression.Argument.Type != SqlExpressionType.Column)
          return null;

        SqlColumn left = CloneColumn(expression.Argument);
        if (left == null)
          return null;

        if (expression.Pattern.Type != SqlExpressionType.Constant)
          return null;
        SqlLike result = new SqlLike();
        result.Argument = left;
        result.Pattern = (SqlExpression)expression.Pattern.Clone();
        return result;
      }

      /// <summary>
      /// Visits the argument and both bounds through the normal dispatch and, if all three rebuild,
      /// returns (arg &gt;= begin) AND (arg &lt;= end), with the same rebuilt argument node placed
      /// in both comparisons.
      /// </summary>
      protected override SqlExpression VisitBetween(SqlBetween expression)
      {
        var expr = Visit(expression.Argument);
        if (expr == null)
          return null;

        var val = Visit(expression.Begin);
        if (val == null)
          return null;

        var end = Visit(expression.End);
        if (end == null)
          return null;

        var result = new SqlBinary(BinaryOperation.And);
        result.Left = new SqlBinary(BinaryOperation.GreaterThanOrEquals, expr, val);
        result.Right = new SqlBinary(BinaryOperation.LessThanOrEquals, expr, end);
        return result;
      }

      /// <summary>
      /// Accepts only column IN (v1, v2, ...) with a non-empty list; a subquery, an empty or
      /// missing list, or a missing argument returns null before anything is cloned.
      /// </summary>
      protected override SqlExpression VisitIn(SqlIn expression)
      {
        if (expression.IsSubquery || expression.Expressions == null || expression.Expressions.Count == 0 ||
            expression.Argument == null)
          return null;

        if (expression.Argument.Type != SqlExpressionType.Column)
          return null;
        var argument = CloneColumn(expression.Argument);
        if (argument == null)
          return null;

        var expressions = new List<SqlExpression>(expression.Expressions.Count);
        // One disallowed item rejects the whole IN; col IN (1, NULL, @p) passes only when
        // parameters are allowed.
        foreach (var e in expression.Expressions)
        {
          if (e.Type != SqlExpressionType.Constant && e.Type != SqlExpressionType.Null && (!this.allowParameters || e.Type != SqlExpressionType.Parameter))
            return null;
          var se = (SqlExpression)e.Clone();
          expressions.Add(se);
        }

        return new SqlIn(argument, expressions, null);
      }
    }
  }
}
