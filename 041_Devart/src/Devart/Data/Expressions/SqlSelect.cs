/*
 * A SELECT query node that is also usable as a FROM source: a DISTINCT flag, column list, FROM
 * input, WHERE, HAVING, GROUP BY, ORDER BY and LIMIT. List fields start null and are created on
 * the first add, and the Has* properties treat null and empty alike. Clone copies the flags and
 * alias, clones every child that is present, and rebuilds each list.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace Devart.Data.Expressions {
  internal sealed class SqlSelect : SqlInput {
    internal bool IsDistinct;
    internal List<SqlColumn> Columns;
    internal SqlInput From;
    internal SqlExpression Where;
    internal SqlExpression Having;
    internal List<OrderItem> OrderBy;
    internal List<SqlExpression> GroupBy;
    internal SqlLimit Limit;

    internal SqlSelect()
      : base(SqlExpressionType.Select) {
    }

    internal bool HasColumns {
      get { return (Columns != null && Columns.Count > 0); }
    }

    internal bool HasGroupBy {
      get { return (GroupBy != null && GroupBy.Count > 0); }
    }

    internal bool HasOrderBy {
      get { return (OrderBy != null && OrderBy.Count > 0); }
    }

    internal void AddColumn(SqlColumn column) {
      if (Columns == null)
        Columns = new List<SqlColumn>();
      Columns.Add(column);
    }

    /// <summary>
    /// With no list yet, the range is copied into a new list; otherwise it is appended. Either way
    /// the elements are shared, not cloned, and a null range throws ArgumentNullException.
    /// </summary>
    internal void AddRangeOfColumns(ICollection<SqlColumn> range) {
      if (Columns == null)
        Columns = new List<SqlColumn>(range);
      else
        Columns.AddRange(range);
    }

    /// <summary>
    /// The expression is stored as given inside a new OrderItem, with no copy.
    /// </summary>
    internal void AddOrderBy(SqlExpression expr, bool asc) {
      if (OrderBy == null)
        OrderBy = new List<OrderItem>();
      OrderBy.Add(new OrderItem(expr, asc));
    }

    internal void AddGroupBy(SqlExpression expr) {
      if (GroupBy == null)
        GroupBy = new List<SqlExpression>();
      GroupBy.Add(expr);
    }

    public override object Clone() {
      SqlSelect n = new SqlSelect();
      n.Alias = Alias;
      n.Scoped = Scoped; ;
      n.IsDistinct = IsDistinct;
      if (From != null)
        n.From = (SqlInput)From.Clone();
      if (Where != null)
        n.Where = (SqlExpression)Where.Clone();
      if (Having != null)
        n.Having = (SqlExpression)Having.Clone();
      if (Limit != null)
        n.Limit = (SqlLimit)Limit.Clone();
      if (Columns != null) {
        n.Columns = new List<SqlColumn>(Columns.Count);
        // Entries are cloned with no null check, so a null column, group or order entry would
        // throw.
        foreach (SqlColumn node in Columns)
          n.Columns.Add((SqlColumn)node.Clone());
      }
      if (GroupBy != null) {
        n.GroupBy = new List<SqlExpression>(GroupBy.Count);
        foreach (SqlExpression node in GroupBy)
          n.GroupBy.Add((SqlExpression)node.Clone());
      }
      if (OrderBy != null) {
        n.OrderBy = new List<OrderItem>(OrderBy.Count);
        foreach (OrderItem node in OrderBy)
          n.OrderBy.Add((OrderItem)node.Clone());
      }
      return n;
    }
  }
}
