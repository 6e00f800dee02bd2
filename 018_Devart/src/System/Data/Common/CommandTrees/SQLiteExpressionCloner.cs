/*
 * Adapts comparison rewriting for SQLite on top of the base cloner. A comparison that is still
 * binary after the base pass first goes through boolean function detection, which returns at once
 * when it applies. It then gets a LIKE rewrite and DateTime wrapping in STRFTIME, each tried only
 * while the node is still unchanged, and finally case-insensitive handling.
 */
using System;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Linq.Expressions;

using Devart.Data.SQLite;
using Devart.Common;
using Devart.Common.Entity;

namespace System.Data.Common.CommandTrees
{
  internal class SQLiteExpressionCloner : DbExpressionCloner
  {
    public SQLiteExpressionCloner(BaseProviderManifest manifest)
      : base(manifest)
    {
    }

    protected override Expression ProcessComparisonExpression(BinaryExpression expression)
    {
      Expression resultExpression = base.ProcessComparisonExpression(expression);
      // A non-binary result from the base pass is final and skips every SQLite step.
      if (resultExpression is BinaryExpression)
        expression = (BinaryExpression)resultExpression;
      else
        return resultExpression;

      Expression left = expression.Left;
      Expression right = expression.Right;

      if (TryDetectBooleanFunctionComparison(expression, ref resultExpression))
        return resultExpression;

      // Reference equality means no earlier step rewrote the node, so at most one of the LIKE and
      // STRFTIME rewrites applies.
      if (ReferenceEquals(expression, resultExpression))
        TryTransformToLike(expression, ref resultExpression);

      if (ReferenceEquals(expression, resultExpression))
        TransformCompareDateAndDateTime(expression, ref resultExpression);

      ApplyCaseInsensitiveComparison(ref expression, ref resultExpression);

      return resultExpression;
    }

    /// <summary>
    /// Applies only to the six equality and ordering kinds, with a property on the left and a
    /// parameter or constant on the right, both typed DateTime; the swapped order, such as a
    /// constant on the left, is left alone.
    /// </summary>
    private void TransformCompareDateAndDateTime(BinaryExpression expression, ref Expression resultExpression)
    {
      if (!ExpressionExtensions.Is(expression, DbExpressionKind.Equals, DbExpressionKind.NotEquals,
        DbExpressionKind.GreaterThan, DbExpressionKind.GreaterThanOrEquals, DbExpressionKind.LessThan,
        DbExpressionKind.LessThanOrEquals))
        return;

      if (!ExpressionExtensions.Is(expression.Left, DbExpressionKind.Property, DbExpressionKind.PropertyAlias))
        return;

      if (!ExpressionExtensions.Is(expression.Right, DbExpressionKind.ParameterReference, DbExpressionKind.Constant))
        return;

      IPrimitiveTypeUsage leftTypeUsage = ExpressionExtensions.GetTypeUsage(expression.Left);
      IPrimitiveTypeUsage rightTypeMetadata = ExpressionExtensions.GetTypeUsage(expression.Right);

      if (leftTypeUsage == null || rightTypeMetadata == null)
        return;

      if (leftTypeUsage.PrimitiveTypeKind != PrimitiveTypeKind.DateTime || rightTypeMetadata.PrimitiveTypeKind != PrimitiveTypeKind.DateTime)
        return;

      var left = GetFunctionExpression_STRFTIME();
      left.Arguments.Add(expression.Left);

      var right = GetFunctionExpression_STRFTIME();
      right.Arguments.Add(expression.Right);

      // Update keeps the comparison kind and conversion and swaps in the two wrapped sides.
      resultExpression = expression.Update(left, expression.Conversion, right);
    }

    /// <summary>
    /// Creates a new STRFTIME call with the format as its first argument, and the caller appends
    /// the value to give STRFTIME(format, value); each call yields a separate instance, so the two
    /// sides share no node.
    /// </summary>
    private DbEdmFunctionExpression GetFunctionExpression_STRFTIME()
    {
      DbEdmFunctionExpression result = DbEdmFunctionExpression.CreateInstance(ProviderInvariantName, "STRFTIME", PrimitiveTypeKind.String);
      result.IsBuiltIn = false;

      DbConstantExpression constExpr = ExpressionFactory.Constant("%Y%m%d %H:%M:%S.%f", PrimitiveTypeKind.String, 0, typeof(string));
      result.Arguments.Add(constExpr);

      return result;
    }

    protected override string ProviderInvariantName
    {
      get { return SQLiteProviderFactoryImpl.InvariantName; }
    }
  }
}
