using System;
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity
{
  internal class MySqlSqlGenerator : e4
  {
    private static MySqlSqlGenerator td;

    public MySqlSqlGenerator(MySqlContext A_0)
      : base(A_0)
    {
    }

    internal static MySqlSqlGenerator GetInstance()
    {
      // The first call creates the shared generator for the "MySQL" provider, and later calls
      // return that same instance.
      if (td == null)
        td = new MySqlSqlGenerator(ProviderFactory.Registry.a("MySQL"));
      return td;
    }

    public override o VisitApplyExpression(bw A_0)
    {
      string ao;
      if (A_0.ExpressionKind == ExpressionTrait.aq)
        ao = "OUTER APPLY";
      else if (A_0.ExpressionKind == ExpressionTrait.g)
        ao = "CROSS APPLY";
      else
        throw new ArgumentException(string.Format("Unexpected expression kind '{0}'", (object) A_0.ExpressionKind));
      // Both OUTER APPLY and CROSS APPLY always end in NotSupportedException; any other kind
      // raises ArgumentException first.
      throw new NotSupportedException(string.Format("{0} is not supported by MySQL.", (object) ao));
    }

    public override o VisitExcept(b0 A_0)
    {
      throw new NotSupportedException("EXCEPT is not supported by MySQL.");
    }

    public override o VisitIntersect(v A_0)
    {
      throw new NotSupportedException("INTERSECT is not supported by MySQL.");
    }

    public override o VisitAe(LiteralExpression A_0)
    {
      return base.a(A_0);
    }

    public override o VisitF(f A_0)
    {
      return base.a(A_0);
    }

    public override o VisitBinding(d5 A_0)
    {
      s ao;
      SelectFragment ap = (SelectFragment) this.a(A_0.a().Expression, A_0.a().VariableName, A_0.a().Expression, out ao);
      // If the current fragment cannot take this expression kind, it is wrapped in a new fragment
      // so the binding applies to the wrapped result.
      if (!this.a((dq) ap, A_0.ExpressionKind))
        ap = (SelectFragment) this.a((dq) ap, A_0.a().VariableName, A_0.a().Expression, out ao);
      if (A_0.c().Count > 0)
      {
        // Push and Pop stay paired around the nested translation so the fragment stack is back at
        // its prior depth afterwards.
        ti.Push(ap);
        tj.b();
        this.a((dq) ap, A_0.a().VariableName, ao);
        this.a(ap.k(), A_0.c());
        tj.a();
        ti.Pop();
      }
      JoinClause aq;
      // The second part of an existing join clause is kept while its first part is replaced.
      if (ap.a() == null)
        aq = new JoinClause(this.d(A_0.b()), null);
      else
        aq = new JoinClause(this.d(A_0.b()), ap.a().a());
      ap.a(aq);
      return (o) ap;
    }

    public override o VisitLimit(bm A_0)
    {
      SelectFragment ao = (SelectFragment) this.a(A_0.c(), false);
      JoinClause ap;
      // A fragment that cannot take a limit is wrapped under the alias "top" before the limit is
      // attached.
      if (!this.a((dq) ao, A_0.ExpressionKind))
      {
        s aq;
        ao = (SelectFragment) this.a((dq) ao, "top", A_0.c(), out aq);
        this.a((dq) ao, "top", aq, false);
      }
      // The first part of an existing join clause is kept and only the row limit is set.
      if (ao.a() == null)
        ap = new JoinClause(null, this.d(A_0.a()));
      else
        ap = new JoinClause(ao.a().b(), this.d(A_0.a()));
      ao.a(ap);
      return (o) ao;
    }

    protected override dq CreateSelectFragment()
    {
      return (dq) new SelectFragment(this);
    }

    protected override void WriteCastExpression(Devart.Common.Entity.i A_0, object A_1, ScalarType A_2)
    {
      string ao = (string) null;
      PrimitiveKind ap = A_2.PrimitiveTypeKind;
      switch (ap)
      {
        case PrimitiveKind.Binary:
          ao = " AS BINARY)";
          break;
        case PrimitiveKind.String:
          ao = " AS CHAR)";
          break;
        case PrimitiveKind.Time:
          ao = " AS TIME)";
          break;
        case PrimitiveKind.Byte:
        case PrimitiveKind.DateTimeOffset:
          ao = " AS DATETIME)";
          break;
        // The kinds are named out of step with their types (see ClrTypeMapper): Single is a
        // double and Int16 a float, so their values keep their fractions.
        case PrimitiveKind.Single:
        case PrimitiveKind.Int16:
          ao = " AS DOUBLE)";
          break;
        case PrimitiveKind.Double:
          ao = " AS DECIMAL)";
          break;
        case PrimitiveKind.Int32:
        case PrimitiveKind.Int64:
        case PrimitiveKind.SByte:
        case PrimitiveKind.UInt32:
          ao = " AS SIGNED)";
          break;
        case PrimitiveKind.Boolean:
          string aq = A_1 as string;
          // The literal text "NULL" is written bare, because a NULL needs no 0/1 normalising.
          bool ar = aq == null || aq != "NULL";
          if (ar)
            A_0.c((object) "IF(CAST(");
          this.a(A_0, A_1);
          if (ar)
            A_0.c((object) " AS SIGNED)=0, 0, 1)");
          return;
        case PrimitiveKind.Decimal:
          ao = " AS UNSIGNED)";
          break;
        case PrimitiveKind.Guid:
          ao = " AS CHAR)";
          break;
        // Xml and Geography values are written with no CAST wrapper.
        case PrimitiveKind.Xml:
        case PrimitiveKind.Geography:
          this.a(A_0, A_1);
          return;
      }
      A_0.c((object) "CAST(");
      this.a(A_0, A_1);
      A_0.c((object) ao);
    }

    protected override ao CreateSqlBuilder()
    {
      return (ao) new SqlBuilder(this);
    }

    protected override fy CreateTranslator()
    {
      return (fy) new MySqlExpressionTranslator(this.GetContext());
    }

    protected override ek GetDialect()
    {
      return MySqlDialect.Standard;
    }

    internal MySqlContext GetContext()
    {
      return (MySqlContext) base.d();
    }
  }
}
