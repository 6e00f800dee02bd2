/*
 * An UPDATE statement made of a target table, SET columns with their values, an optional WHERE and
 * an optional RETURNING select. AddColumn and AddValue create the lists lazily, and Clone clones
 * each part that is present and rebuilds both lists entry by entry.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Devart.Data.Expressions {
  internal sealed class SqlUpdate : SqlDmlStatement {
    internal List<SqlColumn> Columns;
    internal List<SqlExpression> Values;
    internal SqlExpression Where;

    internal SqlUpdate()
      : base(SqlExpressionType.Update) {
    }

    internal void AddColumn(SqlColumn col) {
      if (Columns == null)
        Columns = new List<SqlColumn>();
      Columns.Add(col);
    }

    internal void AddValue(SqlExpression val) {
      if (Values == null)
        Values = new List<SqlExpression>();
      Values.Add(val);
    }

    public override object Clone() {
      SqlUpdate n = new SqlUpdate();
      if (Table != null)
        n.Table = (SqlTable)Table.Clone();
      if (Where != null)
        n.Where = (SqlExpression)Where.Clone();
      if (Returning != null)
        n.Returning = (SqlSelect)Returning.Clone();

      // A list that is null in the original stays null in the copy, and any null entry would throw
      // when cloned.
      if (Columns != null) {
        n.Columns = new List<SqlColumn>(Columns.Count);
        foreach (SqlExpression node in Columns)
          n.Columns.Add((SqlColumn)node.Clone());
      }

      if (Values != null) {
        n.Values = new List<SqlExpression>(Values.Count);
        foreach (SqlExpression node in Values)
          n.Values.Add((SqlExpression)node.Clone());
      }
      return n;
    }
  }
}
