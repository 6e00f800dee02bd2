/*
 * A DELETE statement with a target table, an optional WHERE filter and an optional RETURNING
 * select. Clone clones each part that is present and leaves absent parts null.
 */
namespace Devart.Data.Expressions {
  internal sealed class SqlDelete : SqlDmlStatement {
    internal SqlExpression Where;

    internal SqlDelete()
      : base(SqlExpressionType.Delete) {
    }

    public override object Clone() {
      SqlDelete n = new SqlDelete();
      if (Table != null)
        n.Table = (SqlTable)Table.Clone();
      if (Where != null)
        n.Where = (SqlExpression)Where.Clone();
      if (Returning != null)
        n.Returning = (SqlSelect)Returning.Clone();
      return n;
    }
  }
}
