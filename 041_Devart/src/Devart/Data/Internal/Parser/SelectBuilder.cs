/*
 * Assembles a SqlSelect from parser callbacks. CreateNode turns each rule's argument array into a
 * column, table, join, sort item, limit or passed-through expression. AddNode then puts the node
 * either straight onto the select or into the builder's own column, GROUP BY, ORDER BY and LIMIT
 * holders. Build moves those holders onto the select and returns the same instance, and
 * ApplyModifier sets the DISTINCT flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Devart.Common;
using Devart.Data;
using Devart.Data.Expressions;
using Devart.Data.Internal;

namespace Devart.Data.Internal.Parser {

  internal class SelectBuilder : StatementBuilder {
    /// <summary>
    /// The single select that AddNode fills and Build returns, created once per builder.
    /// </summary>
    private SqlSelect _select;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private JoinChain _joinBuilder;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SqlLimit _limit;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<SqlColumn> _columns;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<SqlExpression> _groupBy;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<OrderItem> _orderBy;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _distinct;

    public SelectBuilder() {
      _select = new SqlSelect();
      Joins = new JoinChain();
      Columns = new List<SqlColumn>();
      GroupBy = new List<SqlExpression>();
      OrderBy = new List<OrderItem>();
    }

    private JoinChain Joins {
      get { return _joinBuilder; }
      set { _joinBuilder = value; }
    }

    private SqlLimit Limit {
      get { return _limit; }
      set { _limit = value; }
    }

    private List<SqlColumn> Columns {
      get { return _columns; }
      set { _columns = value; }
    }

    private List<SqlExpression> GroupBy {
      get { return _groupBy; }
      set { _groupBy = value; }
    }

    private List<OrderItem> OrderBy {
      get { return _orderBy; }
      set { _orderBy = value; }
    }

    private bool Distinct {
      get { return _distinct; }
      set { _distinct = value; }
    }


    public override SqlExpression Build() {

      // Columns are appended, so each further Build call adds the collected columns to the select
      // again. GroupBy, OrderBy and Limit are assigned, so the select shares those lists with the
      // builder.
      _select.AddRangeOfColumns(Columns);
      _select.IsDistinct = Distinct;
      _select.GroupBy = GroupBy;
      _select.OrderBy = OrderBy;
      _select.Limit = Limit;

      return _select;
    }


    public override void AddNode(NodeKind ruleType, SqlExpression expr) {
      // A null node is ignored, and any kind with no case below is dropped by default.
      if (expr == null)
        return;

      switch (ruleType) {
        case NodeKind.SelectColumn:
          Columns.Add((SqlColumn)expr);
          break;
        case NodeKind.Table:
          // From accepts any SqlInput, so a table, join or select can be stored here, and a later
          // Table node replaces the earlier source.
          _select.From = (SqlInput)expr;
          break;
        case NodeKind.Where:
          _select.Where = expr;
          break;
        case NodeKind.ColumnExpr:
          // ColumnExpr nodes are collected as GROUP BY expressions in arrival order.
          GroupBy.Add(expr);
          break;
        case NodeKind.Having:
          _select.Having = expr;
          break;
        case NodeKind.SortSpecification:
          OrderBy.Add((OrderItem)expr);
          break;
        case NodeKind.Limit:
          Limit = (SqlLimit)expr;
          break;
        default:
          break;
      }
    }


    public override SqlExpression CreateNode(object[] nodeInfo) {
      SqlExpression node = null;

      NodeKind t = ArgumentReader.GetParameter<NodeKind>(nodeInfo, 0);
      switch (t) {
        case NodeKind.SelectColumn: {
            // 0 - rule
            // 1 - node
            // 2 - alias
            SqlExpression expr = ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1);
            SqlColumn col = null;
            // A plain column is reused and given the alias. Any other expression, including null,
            // is wrapped in a new SqlColumn that holds it in Expression. The alias is assigned
            // even when null, overwriting any alias the column had.
            if (expr is SqlColumn)
              col = (SqlColumn)expr;
            else {
              col = new SqlColumn();
              col.Expression = expr;
            }
            col.Alias = ArgumentReader.GetParameter<string>(nodeInfo, 2);
            node = col;
            break;
          }
        case NodeKind.Table: {
            // 0 - rule
            // 1 - table name
            // 2 - alias
            SqlTable table = new SqlTable();
            // Both name and alias go through ArgumentReader.CaseIdent, whereas a select column's
            // alias is stored as given.
            table.Name = ArgumentReader.CaseIdent(ArgumentReader.GetParameter<string>(nodeInfo, 1));
            table.Alias = ArgumentReader.CaseIdent(ArgumentReader.GetParameter<string>(nodeInfo, 2));
            node = table;
            break;
          }
        case NodeKind.Where: {
            // 0 - rule
            // 1 - node
            node = ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1);
            break;
          }
        case NodeKind.Join: {
            // 0 - rule
            // 1 - join type
            // 2 - join left
            // 3 - join right
            // 4 - join expr
            SqlJoin join = new SqlJoin();
            // GetJoinType throws for unsupported words, and the sides and condition are stored as
            // given.
            join.JoinType = GetJoinType(ArgumentReader.GetParameter<string>(nodeInfo, 1));
            join.Left = ArgumentReader.GetParameter<SqlInput>(nodeInfo, 2);
            join.Right = ArgumentReader.GetParameter<SqlInput>(nodeInfo, 3);
            join.Condition = ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 4);
            node = join;
            break;
          }
        case NodeKind.ColumnExpr: {
            // 0 - rule
            // 1 - node
            node = ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1);
            break;
          }
        case NodeKind.Having: {
            // 0 - rule
            // 1 - node
            node = ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1);
            break;
          }
        case NodeKind.SortSpecification: {
            // 0 - rule
            // 1 - node
            // 2 - asc or desc
            string ascDesc = ArgumentReader.GetParameter<string>(nodeInfo, 2);
            // Ascending is the negation of Utils.Compare against desc, so only a match with desc
            // gives a descending item.
            OrderItem o = new OrderItem(ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1), !Utils.Compare(ascDesc, "desc", true));
            node = o;
            break;
          }
        case NodeKind.Limit: {
            // 0 - rule
            // 1 - left node
            // 2 - right node
            node = Limit_Clause(ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1), ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 2));
            break;
          }
        default:
          throw new NotImplementedException(t.ToString());
      }

      return node;
    }

    private SqlExpression Limit_Clause(SqlExpression count, SqlExpression offset) {
      if (count == null)
        throw new ArgumentNullException("LIMIT count");
      return new SqlLimit(count, offset);
    }

    public void ApplyModifier(string option) {
      // An empty option returns early. Otherwise the option is lowercased, so DISTINCT or Distinct
      // sets the flag and every other word is ignored. Nothing ever resets the flag to false.
      if (Utils.IsEmpty(option))
        return;

      if (option.ToLowerInvariant() == "distinct") {
        Distinct = true;
      }
    }

    private static SqlJoinType GetJoinType(string joinType) {
      // Null becomes empty, which matches no case and throws. For example, LEFT lowers to left and
      // gives Left, a comma or cross gives Cross, and right or full throw
      // InvalidOperationException naming the text.
      if (joinType == null)
        joinType = string.Empty;

      switch (joinType.ToLowerInvariant()) {
        case ",":
        case "cross":
          return SqlJoinType.Cross;

        case "inner":
          return SqlJoinType.Inner;

        case "left":
          return SqlJoinType.Left;

        default:
          throw new InvalidOperationException(
            string.Format("Unknown '{0}' join type.", joinType));
      }
    }
  }
}
