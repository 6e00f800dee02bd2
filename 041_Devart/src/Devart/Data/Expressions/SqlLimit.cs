/*
 * A LIMIT clause holding row-count and offset expressions, either of which may be null. Clone
 * clones whichever is present.
 */
namespace Devart.Data.Expressions {

  internal sealed class SqlLimit : SqlExpression {
    internal SqlExpression Count;
    internal SqlExpression Offset;

    internal SqlLimit()
      : base(SqlExpressionType.Limit) {
    }

    /// <summary>
    /// SelectBuilder.Limit_Clause rejects a null count before calling this constructor, while
    /// offset may stay null.
    /// </summary>
    internal SqlLimit(SqlExpression count, SqlExpression offset)
      : this() {
      Count = count;
      Offset = offset;
    }

    public override object Clone() {
      SqlLimit n = new SqlLimit();
      if (Count != null)
        n.Count = (SqlExpression)Count.Clone();
      if (Offset != null)
        n.Offset = (SqlExpression)Offset.Clone();
      return n;
    }
  }
}
