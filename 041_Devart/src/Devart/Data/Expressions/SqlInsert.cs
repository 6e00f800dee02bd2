/*
 * An INSERT statement made of a table, a column list, a value list and an optional RETURNING
 * select. Columns and Values start null and are created by the first AddColumn or AddValue call.
 * Clone rebuilds both lists element by element.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Devart.Data.Expressions {
  internal sealed class SqlInsert : SqlDmlStatement {
    internal List<SqlColumn> Columns;
    internal List<SqlExpression> Values;

    internal SqlInsert()
      : base(SqlExpressionType.Insert) {
    }

    internal void AddColumn(SqlColumn col) {
      // Creating the list lazily keeps an unused list null, and Clone then keeps it null in the
      // copy rather than empty.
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
      SqlInsert n = new SqlInsert();
      if (Table != null)
        n.Table = (SqlTable)Table.Clone();
      if (Returning != null)
        n.Returning = (SqlSelect)Returning.Clone();

      if (Columns != null) {
        n.Columns = new List<SqlColumn>(Columns.Count);
        // Entries are cloned with no null check, so a null entry would throw here.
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
