/*
 * Rewrites a provider query tree for MySQL as it is visited: each override first lets the base
 * visitor rebuild the node, then adjusts the result. Comparisons and LIKE expressions over strings
 * get COLLATE wrappers built by ApplyCollation. The collation names come from
 * MySqlEntityProviderConfig.Instance.QueryOptions at visit time, so a null or empty name turns
 * that wrapping off. Other overrides align a constant's database type with the column it is
 * compared to, drop casts between compatible numeric kinds, and cast a Boolean CASE ELSE branch.
 * The WHERE-only rules depend on the inherited EvaluationContext.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using Devart.Common.Entity;
using Devart.Data.MySql;
using Devart.Data.MySql.Entity;
using Devart.Data.MySql.Entity.Configuration;

namespace System.Data.Common.CommandTrees
{
  internal class CollationRewriter : PolymorphismProcessor
  {
    public CollationRewriter(ProviderContext context) : base(context) { }

    protected override TreeExpression VisitFunction(FunctionExpression e)
    {
      // Children are visited first, so every rule below sees operands that are already rewritten.
      e = (FunctionExpression)base.VisitFunction(e);

      // Captured before SetComparisonCollation replaces e.Left and e.Right, so the comparison
      // passed to SetDefaultCollationsToParameters holds the operands without COLLATE wrappers.
      TreeExpression left = e.Left;
      TreeExpression right = e.Right;

      TreeExpression result = e;

      // Its return value is ignored here; it only mutates the constant side of e in place.
      CorrectComparingDateToTimeSpan(e, ref result);

      EscapeLikePattern(e, ref result);
      // A changed reference means EscapeLikePattern built a replacement node, which is returned at
      // once without the later rules.
      if ((object)e != (object)result)
        return result;

      // When the LIKE becomes a comparison, the escape and collation steps below are skipped for
      // this node.
      if (VariableConstLikeToComparison(e, ref result))
        return result;

      PreprocessLikeEscapeChar(e, ref result);

      // Mutates e in place rather than producing a new node.
      SetComparisonCollation(e);

      SetDefaultCollationsToParameters(
        new FunctionExpression(e.ExpressionKind, left, right), ref result);

      return result;
    }

    /// <summary>
    /// Applies only to =, &lt;&gt;, &lt;, &lt;=, &gt; and &gt;= where exactly one side is a value
    /// or parameter; comparisons of two columns or two constants return false untouched. The
    /// constant side must be a ScalarType for the direct cast, and the other side must be a
    /// ScalarType of the same PrimitiveKind, otherwise false is returned. It then copies the
    /// column's DatabaseSpecificType onto the constant and returns true, whether or not the byte
    /// conversion below ran.
    /// </summary>
    bool CorrectComparingDateToTimeSpan(FunctionExpression e, ref TreeExpression result)
    {
      if (!e.HasAnyProperty(new ExpressionTrait[] { ExpressionTrait.Equals, ExpressionTrait.NotEquals, ExpressionTrait.GreaterThan, ExpressionTrait.GreaterThanOrEquals, ExpressionTrait.LessThan, ExpressionTrait.LessThanOrEquals }))
        return false;

      TreeExpression term;
      TreeExpression anotherTerm;
      if (e.Left.HasAnyProperty(new ExpressionTrait[] { ExpressionTrait.Value, ExpressionTrait.Parameter }) && !e.Right.HasAnyProperty(new ExpressionTrait[] { ExpressionTrait.Value, ExpressionTrait.Parameter }))
      {
        term = e.Left;
        anotherTerm = e.Right;
      }
      else if (e.Right.HasAnyProperty(new ExpressionTrait[] { ExpressionTrait.Value, ExpressionTrait.Parameter }) && !e.Left.HasAnyProperty(new ExpressionTrait[] { ExpressionTrait.Value, ExpressionTrait.Parameter }))
      {
        term = e.Right;
        anotherTerm = e.Left;
      }
      else
        return false;

      ScalarType corePrimitiveExpression = (ScalarType)term;
      ScalarType anotherCorePrimitiveExpression = anotherTerm as ScalarType;

      if (anotherCorePrimitiveExpression == null)
        return false;

      if (corePrimitiveExpression.PrimitiveTypeKind != anotherCorePrimitiveExpression.PrimitiveTypeKind)
        return false;

      // From here on the constant is typed like the column it is compared to, so the MySQL type
      // read next is the column's.
      corePrimitiveExpression.DatabaseSpecificType = anotherCorePrimitiveExpression.DatabaseSpecificType;

      MySqlDataType mySqlDbType = (MySqlDataType)corePrimitiveExpression.DatabaseSpecificType;

      // Only = and <> tests of a Binary-kind literal against a DateTimeType column qualify;
      // parameters and ordering comparisons keep their value.
      if (e.HasAnyProperty(new ExpressionTrait[] { ExpressionTrait.Equals, ExpressionTrait.NotEquals }) && corePrimitiveExpression.PrimitiveTypeKind == PrimitiveKind.Binary && term.HasProperty(ExpressionTrait.Value) && mySqlDbType == MySqlDataType.DateTimeType)
      {
        LiteralExpression constantExpression = (LiteralExpression)term;
        if (constantExpression.Value != null && (constantExpression.Value is byte[]))
        {
          // The first 8 bytes are read as Int64 ticks in the machine's byte order. An array
          // shorter than 8 bytes makes BitConverter throw ArgumentException, and a tick count
          // outside DateTime's range makes the constructor throw ArgumentOutOfRangeException.
          long ticks = BitConverter.ToInt64((byte[])constantExpression.Value, 0);
          DateTime timeSpan = new DateTime(ticks);
          constantExpression.Value = timeSpan;
        }
      }
      return true;
    }

    /// <summary>
    /// When the ELSE branch is a Boolean constant and at least one WHEN entry is not a constant,
    /// the ELSE is wrapped in a cast to Boolean. If every WHEN is constant, or the ELSE is
    /// non-Boolean or non-constant, the node is returned as the base rebuilt it.
    /// </summary>
    public override TreeExpression VisitCase(DbCaseExpression e)
    {
      CaseExpression dbCaseExpression = (CaseExpression)base.VisitCase(e);

      ConstantExpression boolExpression = dbCaseExpression.Else as ConstantExpression;

      if (boolExpression != null && boolExpression.PrimitiveTypeKind == PrimitiveKind.Boolean)
      {
        if (Enumerable.Any<TreeExpression>(dbCaseExpression.Whens, delegate(TreeExpression item) { return !(item is ConstantExpression); }))
          dbCaseExpression.Else = new CastExpression(dbCaseExpression.Else, boolExpression.PrimitiveTypeKind);
      }

      return dbCaseExpression;
    }

    public override TreeExpression VisitCast(DbCastExpression e)
    {
      CastExpression dbCastExpression = (CastExpression)base.VisitCast(e);
      TreeExpression result = dbCastExpression;
      CorrectCast(dbCastExpression, ref result);
      return result;
    }

    /// <summary>
    /// Returns true and puts the cast's argument in result when the cast can be dropped: a Byte
    /// argument only when cast to Byte, and a numeric argument when IsConvertable allows the
    /// change. Any other kind, such as String, Boolean or Guid, or a non-scalar argument keeps the
    /// cast. Example: an Int32-kind argument cast to SByte kind passes IsConvertable's Int32
    /// branch, so the cast disappears and the bare argument is returned.
    /// </summary>
    bool CorrectCast(CastExpression e, ref TreeExpression result)
    {
      ScalarType coreCast = e;

      ScalarType itemInside = e.Argument as ScalarType;

      if (itemInside == null)
        return false;

      switch (itemInside.PrimitiveTypeKind)
      {
        case PrimitiveKind.Byte:
          if (itemInside.PrimitiveTypeKind == coreCast.PrimitiveTypeKind)
          {
            result = e.Argument;
            return true;
          }
          break;
        case PrimitiveKind.Decimal:
        case PrimitiveKind.Double:
        case PrimitiveKind.Single:
        case PrimitiveKind.Int16:
        case PrimitiveKind.Int32:
        case PrimitiveKind.Int64:
        case PrimitiveKind.SByte:
        case PrimitiveKind.UInt32:
          if (IsConvertable(itemInside, coreCast))
          {
            result = e.Argument;
            return true;
          }
          break;
        default:
          return false;
      }
      return false;
    }

    /// <summary>
    /// Any kind converts to itself. Otherwise Decimal and Double never count as convertible in
    /// either direction, and only widening integer conversions do.
    /// </summary>
    bool IsConvertable(ScalarType fromExpr, ScalarType toExpr)
    {
      if (fromExpr.PrimitiveTypeKind == toExpr.PrimitiveTypeKind)
        return true;

      if (fromExpr.PrimitiveTypeKind == PrimitiveKind.Decimal || fromExpr.PrimitiveTypeKind == PrimitiveKind.Double)
        return false;

      if (toExpr.PrimitiveTypeKind == PrimitiveKind.Decimal || toExpr.PrimitiveTypeKind == PrimitiveKind.Double)
        return false;

      // The kinds are named out of step with their types (see ClrTypeMapper): Int32 is sbyte,
      // Int64 short, SByte int and UInt32 long.
      switch (fromExpr.PrimitiveTypeKind)
      {
        // Each source kind accepts only the kinds after it in the chain Int32, Int64, SByte,
        // UInt32.
        case PrimitiveKind.Int32:
          return toExpr.PrimitiveTypeKind == PrimitiveKind.Int64 || toExpr.PrimitiveTypeKind == PrimitiveKind.SByte || toExpr.PrimitiveTypeKind == PrimitiveKind.UInt32;
        case PrimitiveKind.Int64:
          return toExpr.PrimitiveTypeKind == PrimitiveKind.SByte || toExpr.PrimitiveTypeKind == PrimitiveKind.UInt32;
        case PrimitiveKind.SByte:
          return toExpr.PrimitiveTypeKind == PrimitiveKind.UInt32;
        // Int16, Single, UInt32 and every other source kind convert only to themselves, which the
        // first check already handled.
        default:
          return false;
      }
    }

    /// <summary>
    /// Applies only in WHERE context and only with a non-empty NullStringCollation. Even then,
    /// ApplyCollation leaves the node alone unless it is a String-kind scalar that is not a value
    /// or parameter.
    /// </summary>
    public override TreeExpression VisitNull(DbNullExpression e)
    {
      TreeExpression result = base.VisitNull(e);

      if (EvaluationContext == ExpressionEvaluationContext.InWhere)
      {
        if (!string.IsNullOrEmpty(MySqlEntityProviderConfig.Instance.QueryOptions.NullStringCollation))
          result = ApplyCollation(result, MySqlEntityProviderConfig.Instance.QueryOptions.NullStringCollation);
      }

      return result;
    }

    void SetComparisonCollation(FunctionExpression e)
    {
      if (EvaluationContext != ExpressionEvaluationContext.InWhere)
        return;

      if (string.IsNullOrEmpty(MySqlEntityProviderConfig.Instance.QueryOptions.ComparisonCollation))
        return;

      if (!e.HasAnyProperty(new ExpressionTrait[] { ExpressionTrait.Equals, ExpressionTrait.NotEquals }))
        return;

      e.Left = ApplyCollation(e.Left, MySqlEntityProviderConfig.Instance.QueryOptions.ComparisonCollation);
      e.Right = ApplyCollation(e.Right, MySqlEntityProviderConfig.Instance.QueryOptions.ComparisonCollation);
    }

    /// <summary>
    /// Applies LikeCollation to both the argument and the pattern. Because ApplyCollation skips
    /// values and parameters, a literal or parameter pattern stays bare and only a column or
    /// computed side is wrapped.
    /// </summary>
    protected override LikeExpression VisitLike(TreeExpression need, TreeExpression unneed, TreeExpression what)
    {
      LikeExpression like = base.VisitLike(need, unneed, what);

      if (!string.IsNullOrEmpty(MySqlEntityProviderConfig.Instance.QueryOptions.LikeCollation))
      {
        like.Argument = ApplyCollation(like.Argument, MySqlEntityProviderConfig.Instance.QueryOptions.LikeCollation);
        like.Pattern = ApplyCollation(like.Pattern, MySqlEntityProviderConfig.Instance.QueryOptions.LikeCollation);
      }

      return like;
    }

    /// <summary>
    /// Builds a provider function named collate in this provider's namespace with two arguments:
    /// the expression and the collation name as a String literal. The function is typed with the
    /// expression's DatabaseSpecificType. Non-scalars, non-string scalars, values and parameters
    /// come back unchanged.
    /// </summary>
    protected TreeExpression ApplyCollation(TreeExpression expression, string collationName)
    {
      string collateStr = "collate";

      ScalarType coreExpr = expression as ScalarType;

      if (coreExpr == null || coreExpr.PrimitiveTypeKind != PrimitiveKind.String)
        return expression;

      if (expression.HasAnyProperty(new ExpressionTrait[] { ExpressionTrait.Value, ExpressionTrait.Parameter }))
        return expression;

      CollateExpression Collate;

      LiteralExpression constExpr;

      // An expression that is already a collate call from this provider is returned as is, even
      // when it names a different collation, so wrappers never nest.
      if (expression.HasProperty(ExpressionTrait.Operand))
      {
        CollateExpression oldCollate = expression as CollateExpression;

        if (oldCollate != null && oldCollate.Provider == GetProviderNamespace() && ((ExpressionWithArguments)oldCollate).FunctionKey == collateStr)
          return oldCollate;
      }

      Collate = CollateExpression.Create(GetProviderNamespace(), collateStr, PrimitiveKind.String);
      ((ExpressionWithArguments)Collate).Arguments.Add(expression);
      constExpr = new LiteralExpression(collationName, PrimitiveKind.String);
      ((ExpressionWithArguments)Collate).Arguments.Add(constExpr);

      if (coreExpr != null)
        ((ICollatable)Collate).SetCoreResultType(coreExpr.DatabaseSpecificType);

      return Collate;
    }

    /// <summary>
    /// For Binary kind, the size out value is replaced by the column's MySqlDataType converted to
    /// int, so it carries a type code rather than a length; other kinds keep the base size.
    /// </summary>
    protected override PrimitiveKind GetPrimitiveKind(TypeUsage typeUsage, out int size)
    {
      PrimitiveKind type = base.GetPrimitiveKind(typeUsage, out size);
      if (type == PrimitiveKind.Binary)
      {
        MySqlDataType mySqlType = TypeUsageExtensions.GetEntityDbType(typeUsage);
        size = (int)mySqlType;
      }
      return type;
    }

    /// <summary>
    /// Looks up functionKey in FunctionMetadata. A positive length and a return kind other than
    /// None override the caller's values, while a length of 0 or less and a kind of None leave them
    /// as passed in.
    /// </summary>
    protected override void ResolvePrimitiveKind(string functionKey, ref int maxLength, ref PrimitiveKind retType)
    {
      PrimitiveKind getRetType;
      int getMaxLength = FunctionMetadata.GetFunctionData(functionKey, out getRetType);
      if (getMaxLength > 0)
        maxLength = getMaxLength;
      if (getRetType != PrimitiveKind.None)
        retType = getRetType;
    }

    /// <summary>
    /// Hides the base method and returns a MySqlContext-typed result; the cast throws
    /// InvalidCastException if the base returns another context type.
    /// </summary>
    protected new MySqlContext GetProviderServices()
    {
      return (MySqlContext)base.GetProviderServices();
    }

    /// <summary>
    /// ApplyCollation uses this name both to create collate wrappers and to recognize existing
    /// ones, so the two always agree.
    /// </summary>
    protected override string GetProviderNamespace()
    {
      return "Devart.Data.MySql";
    }
  }
}
