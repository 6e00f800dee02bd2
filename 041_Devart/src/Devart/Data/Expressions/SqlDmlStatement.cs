/*
 * Base of the DELETE, INSERT and UPDATE nodes, holding the target table and an optional RETURNING
 * select.
 */
namespace Devart.Data.Expressions {
  internal abstract partial class SqlDmlStatement : SqlExpression {
    internal SqlTable Table;
    internal SqlSelect Returning;

    internal SqlDmlStatement(SqlExpressionType type)
      : base(type) {
    }

    internal bool HasReturning {
      get { return (Returning != null); }
    }
  }
}
