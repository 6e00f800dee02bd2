/*
 * A stored procedure call holding a name and an argument list. The list-taking constructor stores
 * the caller's own list, while Clone builds a new list of cloned arguments.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Devart.Data.Expressions {
  internal sealed class SqlStoredProcedure : SqlExpression {
    internal string Name;
    internal List<SqlExpression> Arguments;

    internal SqlStoredProcedure()
      : base(SqlExpressionType.StoredProcedure) {
    }

    internal SqlStoredProcedure(List<SqlExpression> arguments)
      : base(SqlExpressionType.StoredProcedure) {
      Arguments = arguments;
    }

    public override object Clone() {
      SqlStoredProcedure n = new SqlStoredProcedure();
      n.Name = Name;
      if (Arguments != null) {
        n.Arguments = new List<SqlExpression>(Arguments.Count);
        // A null argument entry would throw here.
        foreach (SqlExpression node in Arguments)
          n.Arguments.Add((SqlExpression)node.Clone());
      }
      return n;
    }
  }
}
