/*
 * One ORDER BY entry: a sort expression plus a direction. Clone copies the argument through its
 * own Clone, keeps Ascending, and allows a null argument.
 */
namespace Devart.Data.Expressions {

  internal sealed class OrderItem : SqlExpression {
    internal SqlExpression Argument;
    internal bool Ascending;

    internal OrderItem(SqlExpression argument, bool asc)
      : base(SqlExpressionType.OrderItem) {
      Argument = argument;
      Ascending = asc;
    }

    public override object Clone() {
      SqlExpression clone = null;
      if (Argument != null)
        clone = (SqlExpression)Argument.Clone();
      return new OrderItem(clone, Ascending);
    }
  }
}
