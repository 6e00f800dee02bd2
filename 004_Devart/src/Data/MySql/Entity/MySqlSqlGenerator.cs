/*
 * Builds MySQL SQL from query expressions on top of SqlGeneratorBase. APPLY, EXCEPT and INTERSECT
 * are always rejected. Skip and limit expressions are merged into one LIMIT clause on a select
 * fragment, and a select that cannot take that clause is first wrapped as a subquery. Sort keys
 * for a skip are translated while the select sits on the base's selectStack and inside a new
 * symbol scope. Casts are written with MySQL type names.
 */
using System;
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity
{
  internal class MySqlSqlGenerator : SqlGeneratorBase
  {
    /// <summary>
    /// Created on the first GetInstance call and reused by every later call.
    /// </summary>
    private static MySqlSqlGenerator instance;

    public MySqlSqlGenerator(MySqlContext context)
      : base(context)
    {
    }

    /// <summary>
    /// The first call builds the generator from the context registered under "MySQL"; later calls
    /// return that same object.
    /// </summary>
    internal static MySqlSqlGenerator GetInstance()
    {
      if (instance == null)
        instance = new MySqlSqlGenerator(ProviderFactory.Registry.GetContext("MySQL"));
      return instance;
    }

    public override SqlFragment VisitApplyExpression(ApplyExpression expression)
    {
      string applyText;
      // Only OuterApply and CrossApply get a name; any other kind raises ArgumentException, so
      // this method never returns a fragment.
      if (expression.ExpressionKind == ExpressionTrait.OuterApply)
        applyText = "OUTER APPLY";
      else if (expression.ExpressionKind == ExpressionTrait.CrossApply)
        applyText = "CROSS APPLY";
      else
        throw new ArgumentException(string.Format("Unexpected expression kind '{0}'", expression.ExpressionKind));
      throw new NotSupportedException(string.Format("{0} is not supported by MySQL.", applyText));
    }

    public override SqlFragment VisitExcept(ExceptExpression expression)
    {
      throw new NotSupportedException("EXCEPT is not supported by MySQL.");
    }

    public override SqlFragment VisitIntersect(IntersectExpression expression)
    {
      throw new NotSupportedException("INTERSECT is not supported by MySQL.");
    }

    public override SqlFragment VisitLiteral(LiteralExpression expression)
    {
      return base.TranslateLiteral(expression);
    }

    public override SqlFragment VisitRawValue(RawValueExpression expression)
    {
      return base.TranslateRawValue(expression);
    }

    public override SqlFragment VisitSkip(SkipExpression expression)
    {
      AliasSymbol symbol;
      // The out symbol is the alias bound to the input variable, used below when the sort keys are
      // resolved.
      SelectFragment select = (SelectFragment) this.TranslateInput(expression.GetInput().Expression, expression.GetInput().VariableName, expression.GetInput().Expression, out symbol);
      // When this select cannot take a clause of the skip's kind, it is wrapped as a subquery and
      // the symbol is replaced by the wrapper's alias.
      if (!this.CanTakeClause(select, expression.ExpressionKind))
        select = (SelectFragment) this.WrapSelect(select, expression.GetInput().VariableName, expression.GetInput().Expression, out symbol);
      if (expression.GetSortKeys().Count > 0)
      {
        // Push and enter come before the sort keys are added, and leave and pop undo them in
        // reverse order, so the input variable resolves to this select only while the ORDER BY is
        // built.
        selectStack.Push(select);
        symbolScopes.EnterScope();
        this.AddSymbol(select, expression.GetInput().VariableName, symbol);
        this.AppendOrderBy(select.GetOrderBy(), expression.GetSortKeys());
        symbolScopes.LeaveScope();
        selectStack.Pop();
      }
      // Example: Skip(5) over a select that already has a row limit of 10 gives LimitClause(5,
      // 10); with no limit it gives LimitClause(5, null).
      LimitClause limit;
      // The second part of an existing limit clause is kept while its first part is replaced.
      if (select.GetLimit() == null)
        limit = new LimitClause(this.TranslateScalar(expression.GetCount()), null);
      else
        limit = new LimitClause(this.TranslateScalar(expression.GetCount()), select.GetLimit().GetLimit());
      select.SetLimit(limit);
      return select;
    }

    public override SqlFragment VisitLimit(LimitExpression expression)
    {
      SelectFragment select = (SelectFragment) this.TranslateInput(expression.GetInput(), false);
      LimitClause limit;
      if (!this.CanTakeClause(select, expression.ExpressionKind))
      {
        AliasSymbol symbol;
        // The subquery gets the alias "top", and that name is registered for the wrapped select.
        select = (SelectFragment) this.WrapSelect(select, "top", expression.GetInput(), out symbol);
        this.AddSymbol(select, "top", symbol, false);
      }
      // The first part of an existing limit clause is kept and only the row limit is set.
      if (select.GetLimit() == null)
        limit = new LimitClause(null, this.TranslateScalar(expression.GetLimit()));
      else
        limit = new LimitClause(select.GetLimit().GetOffset(), this.TranslateScalar(expression.GetLimit()));
      select.SetLimit(limit);
      return select;
    }

    protected override SelectStatement CreateSelectFragment()
    {
      return new SelectFragment(this);
    }

    /// <summary>
    /// Most kinds are written as CAST(value AS type). Boolean, Xml and Geography return early with
    /// their own form.
    /// </summary>
    protected override void WriteCastExpression(Devart.Common.Entity.CompositeSqlFragment builder, object value, ScalarType type)
    {
      string typeSuffix = null;
      PrimitiveKind kind = type.PrimitiveTypeKind;
      switch (kind)
      {
        case PrimitiveKind.Binary:
          typeSuffix = " AS BINARY)";
          break;
        case PrimitiveKind.String:
          typeSuffix = " AS CHAR)";
          break;
        case PrimitiveKind.Time:
          typeSuffix = " AS TIME)";
          break;
        case PrimitiveKind.Byte:
        case PrimitiveKind.DateTimeOffset:
          typeSuffix = " AS DATETIME)";
          break;
        // The kinds are named out of step with their types (see ClrTypeMapper): Single is a
        // double and Int16 a float, so their values keep their fractions.
        case PrimitiveKind.Single:
        case PrimitiveKind.Int16:
          typeSuffix = " AS DOUBLE)";
          break;
        case PrimitiveKind.Double:
          typeSuffix = " AS DECIMAL)";
          break;
        case PrimitiveKind.Int32:
        case PrimitiveKind.Int64:
        case PrimitiveKind.SByte:
        case PrimitiveKind.UInt32:
          typeSuffix = " AS SIGNED)";
          break;
        case PrimitiveKind.Boolean:
          string text = value as string;
          // The wrapper is dropped only when the value is the string "NULL", which is written
          // bare. Example: a value written as 5 becomes IF(CAST(5 AS SIGNED)=0, 0, 1), which gives
          // 1; any nonzero value gives 1 and zero gives 0.
          bool wrapAsBoolean = text == null || text != "NULL";
          if (wrapAsBoolean)
            builder.Append("IF(CAST(");
          this.AppendValue(builder, value);
          if (wrapAsBoolean)
            builder.Append(" AS SIGNED)=0, 0, 1)");
          // Returning here skips the generic CAST written at the end of the method.
          return;
        case PrimitiveKind.Decimal:
          typeSuffix = " AS UNSIGNED)";
          break;
        case PrimitiveKind.Guid:
          typeSuffix = " AS CHAR)";
          break;
        case PrimitiveKind.Xml:
        case PrimitiveKind.Geography:
          // Xml and Geography values are written with no cast at all.
          this.AppendValue(builder, value);
          return;
      }
      builder.Append("CAST(");
      this.AppendValue(builder, value);
      builder.Append(typeSuffix);
    }

    protected override SqlBuilderBase CreateSqlBuilder()
    {
      return new SqlBuilder(this);
    }

    protected override NameTranslator CreateTranslator()
    {
      // The translator is built from the MySQL context that this generator was created with.
      return new MySqlExpressionTranslator(this.GetContext());
    }

    protected override SqlDialect GetDialect()
    {
      return MySqlDialect.Standard;
    }

    internal MySqlContext GetContext()
    {
      // The base stores the context as a plain object; the cast back is valid because the
      // constructor only accepts a MySqlContext.
      return (MySqlContext) base.GetContextObject();
    }
  }
}
