/*
 * A join of two FROM sources with a join type and an optional ON condition. Clone keeps alias,
 * Scoped and type, and clones both sides and the condition.
 */
using System.Diagnostics.CodeAnalysis;

namespace Devart.Data.Expressions {
  internal sealed class SqlJoin : SqlInput {
    internal SqlJoinType JoinType;
    internal SqlInput Left;
    internal SqlInput Right;
    internal SqlExpression Condition;

    internal SqlJoin()
      : base(SqlExpressionType.Join) {
    }

    public override object Clone() {
      SqlJoin n = new SqlJoin();
      n.Alias = Alias;
      n.Scoped = Scoped;
      n.JoinType = JoinType;
      // Either side may itself be a SqlJoin, so nested joins are cloned recursively.
      if (Left != null)
        n.Left = (SqlInput)Left.Clone();
      if (Right != null)
        n.Right = (SqlInput)Right.Clone();
      if (Condition != null)
        n.Condition = (SqlExpression)Condition.Clone();
      return n;
    }
  }
}
