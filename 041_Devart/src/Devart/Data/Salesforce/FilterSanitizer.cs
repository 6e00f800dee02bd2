/*
 * Checks a parsed SELECT and rebuilds its filter so that it holds only shapes the filter JSON can
 * express. Any unsupported node makes its visit return null, and that null passes up through every
 * caller, so Sanitize returns null for the whole statement. Accepted shapes are:
 * column-versus-constant or column-versus-NULL comparisons, with constant-first forms swapped;
 * AND/OR over nested conditions; IS NULL and IS NOT NULL on a column; NOT over a nested condition;
 * and ORDER BY on plain, non-expression columns. Conditions are rebuilt as new nodes with cloned
 * columns and values.
 */
using System;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce
{
  internal static class FilterSanitizer
  {
    /// <summary>
    /// A null from the visitor passes through the cast as null, which tells the caller the query
    /// cannot be expressed. The visitor is disposed once the visit ends.
    /// </summary>
    internal static SqlSelect Sanitize(SqlExpression select)
    {
      using (FilterSanitizerVisitor transformator = new FilterSanitizerVisitor())
        return (SqlSelect)transformator.Visit(select);
    }

    /// <summary>
    /// Returns the operator that keeps a comparison's meaning when its operands are swapped.
    /// </summary>
    internal static BinaryOperation MirrorOperation(BinaryOperation operation)
    {
      switch (operation)
      {
        case BinaryOperation.GreaterThan:
          return BinaryOperation.LessThan;
        case BinaryOperation.GreaterThanOrEquals:
          return BinaryOperation.LessThanOrEquals;
        case BinaryOperation.LessThan:
          return BinaryOperation.GreaterThan;
        case BinaryOperation.LessThanOrEquals:
          return BinaryOperation.GreaterThanOrEquals;
        // Equals, NotEquals and any other operator are returned unchanged.
        default:
          return operation;
      }
    }

    /// <summary>
    /// Every override below that is not a supported shape returns null, so any unexpected node type
    /// rejects the filter instead of being copied through.
    /// </summary>
    private sealed class FilterSanitizerVisitor : SqlTransformVisitor
    {
      /// <summary>
      /// Replaces Where on the passed-in select and returns that same instance, so the caller's
      /// statement is modified. ORDER BY items are only checked and are left as they are.
      /// </summary>
      protected override SqlExpression VisitSelect(SqlSelect select)
      {
        if (select.Where != null)
        {
          select.Where = Visit(select.Where);
          if (select.Where == null)
            return null;
        }

        if (select.HasOrderBy)
        {
          for (int i = 0; i < select.OrderBy.Count; i++)
          {
            // Each sort argument must be a column and must pass TransformColumn. The clone made
            // there is only used as a check and is then dropped.
            if (select.OrderBy[i].Argument.Type != SqlExpressionType.Column)
              return null;

            if (TransformColumn(select.OrderBy[i].Argument) == null)
              return null;
          }
        }

        return select;
      }

      /// <summary>
      /// First rejects any operator outside the whitelist. It then picks a shape by the left
      /// operand's kind and rebuilds the node, mirroring the operator when the operands are
      /// swapped.
      /// </summary>
      protected override SqlExpression VisitBinary(SqlBinary binary)
      {
        SqlExpressionType left = binary.Left.Type;
        SqlExpressionType right = binary.Right.Type;
        SqlExpression newLeft = null;
        SqlExpression newRight = null;
        BinaryOperation newOperation = binary.Operation;

        if (!IsBinaryTransformOperation(binary.Operation))
          return null;

        switch (left)
        {
          case SqlExpressionType.Binary:
          case SqlExpressionType.Unary:
            // Nested conditions may only be joined by AND or OR, and both sides must then be
            // conditions. A comparison between two conditions is rejected.
            if (binary.Operation != BinaryOperation.And && binary.Operation != BinaryOperation.Or)
              return null;
            if (right != SqlExpressionType.Binary && right != SqlExpressionType.Unary)
              return null;

            newLeft = Visit(binary.Left);
            if (newLeft == null)
              return null;
            newRight = Visit(binary.Right);
            if (newRight == null)
              return null;

            break;
          case SqlExpressionType.Column:
            // A column may only be compared with a literal or NULL. Column-to-column and parameter
            // comparisons are rejected.
            if (right != SqlExpressionType.Constant && right != SqlExpressionType.Null)
              return null;
            
            newLeft = TransformColumn(binary.Left);
            if (newLeft == null)
              return null;
            
            // Cloned so the rebuilt tree shares no nodes with the input.
            newRight = (SqlExpression)binary.Right.Clone();
            
            break;
          case SqlExpressionType.Constant:
          case SqlExpressionType.Null:
            if (right != SqlExpressionType.Column)
              return null;
            
            // A constant on the left is swapped to the right and the operator is mirrored, so "5
            // < Amount" becomes "Amount > 5".
            newLeft = TransformColumn(binary.Right);
            if (newLeft == null)
              return null;

            newRight = (SqlExpression)binary.Left.Clone();
            newOperation = MirrorOperation(binary.Operation);
            break;
          default:
            return null;
        }

        SqlBinary operation = new SqlBinary();
        operation.Operation = newOperation;
        operation.Left = newLeft;
        operation.Right = newRight;

        return operation;
      }

      /// <summary>
      /// Accepts either a null test on a plain column or NOT over a nested condition. Any other
      /// pairing of operator and argument is rejected.
      /// </summary>
      protected override SqlExpression VisitUnary(SqlUnary unary)
      {
        SqlExpression argument = null;
        SqlExpressionType exType = unary.Argument.Type;

        switch (exType)
        {
          case SqlExpressionType.Column:
            if (unary.Operation != UnaryOperation.IsNull && unary.Operation != UnaryOperation.IsNotNull)
              return null;

            argument = TransformColumn(unary.Argument);
            if (argument == null)
              return null;
            break;
          case SqlExpressionType.Binary:
          case SqlExpressionType.Unary:
            if (unary.Operation != UnaryOperation.Not)
              return null;

            argument = Visit(unary.Argument);
            if (argument == null)
              return null;
            break;
          default:
            return null;
        }

        SqlUnary operation = new SqlUnary();
        operation.Operation = unary.Operation;
        operation.Argument = argument;

        return operation;
      }

      /// <summary>
      /// These return null because columns, constants and NULL are accepted only where VisitBinary
      /// or VisitUnary handles them directly. Reaching them through Visit, like meeting a function,
      /// CASE, join, union, EXISTS, LIMIT, LIKE, BETWEEN or IN, means the shape is unsupported.
      /// </summary>
      protected override SqlExpression VisitCoreFunction(SqlCoreFunction coreFunction)
      {
        return null;
      }

      protected override SqlExpression VisitConstant(SqlConstant column)
      {
        return null;
      }

      protected override SqlExpression VisitParameter(SqlParameter parameter)
      {
        return null;
      }

      protected override SqlExpression VisitColumn(SqlColumn column)
      {
        return null;
      }

      protected override SqlExpression VisitAggregateFunction(SqlAggregateFunction aggregateFunction)
      {
        return null;
      }

      protected override SqlExpression VisitCase(SqlCase sqlCase)
      {
        return null;
      }

      protected override SqlExpression VisitNull(SqlNull sqlNull)
      {
        return null;
      }

      protected override SqlExpression VisitJoin(SqlJoin join)
      {
        return null;
      }

      protected override SqlExpression VisitTable(SqlTable table)
      {
        return null;
      }

      protected override SqlExpression VisitUnion(SqlUnion union)
      {
        return null;
      }

      protected override SqlExpression VisitExists(SqlExists exists)
      {
        return null;
      }

      protected override SqlExpression VisitLimit(SqlLimit limit)
      {
        return null;
      }

      protected override SqlExpression VisitLike(SqlLike like)
      {
        return null;
      }

      protected override SqlExpression VisitBetween(SqlBetween between)
      {
        return null;
      }

      protected override SqlExpression VisitIn(SqlIn @in)
      {
        return null;
      }
      
      /// <summary>
      /// The caller must pass a column, because the cast throws otherwise. Computed (expression)
      /// columns are rejected, and plain ones are cloned.
      /// </summary>
      private SqlColumn TransformColumn(SqlExpression expression)
      {
        SqlColumn col = (SqlColumn)expression;
        if (col.IsExpression)
          return null;

        return (SqlColumn)col.Clone();
      }

      /// <summary>
      /// These are the only operators that WriteCondition and TransformBinaryToString can turn into
      /// JSON.
      /// </summary>
      private bool IsBinaryTransformOperation(BinaryOperation operation)
      {
        switch (operation)
        {
          case BinaryOperation.Equals:
          case BinaryOperation.NotEquals:
          case BinaryOperation.GreaterThan:
          case BinaryOperation.GreaterThanOrEquals:
          case BinaryOperation.LessThan:
          case BinaryOperation.LessThanOrEquals:
          case BinaryOperation.And:
          case BinaryOperation.Or:
            return true;
          default:
            return false;
        }
      }
    }
  }
}
