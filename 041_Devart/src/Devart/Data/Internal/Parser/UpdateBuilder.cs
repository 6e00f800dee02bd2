/*
 * Extends the DML builder for UPDATE with RETURNING support. Build puts the table, columns,
 * values, WHERE and returning select onto a new SqlUpdate, sharing the builder's lists. A
 * Returning rule creates a select over the current table, and later Returning nodes become its
 * columns.
 */
using System.Diagnostics;

using Devart.Common;
using Devart.Data;
using Devart.Data.Expressions;
using Devart.Data.Internal;

namespace Devart.Data.Internal.Parser {
  internal class UpdateBuilder : DmlBuilder {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SqlSelect _returning;

    public UpdateBuilder() {
    }

    protected SqlSelect Select {
      get { return _returning; }
      set { _returning = value; }
    }

    public override SqlExpression Build() {
      SqlUpdate i = new SqlUpdate();
      i.Table = Table;
      i.Columns = Columns;
      i.Values = Values;
      i.Where = Where;
      i.Returning = Select;
      return i;
    }

    public override SqlExpression CreateNode(object[] nodeInfo) {
      SqlExpression node = null;

      NodeKind t = ArgumentReader.GetParameter<NodeKind>(nodeInfo, 0);

      switch (t) {
        case NodeKind.Returning: {
            // From is whatever Table holds at this moment, so the ObjectName node must be added
            // first. A repeated Returning rule discards the earlier select and its columns.
            Select = new SqlSelect();
            Select.From = Table;
            node = Select;
            break;
          }
        default:
          node = base.CreateNode(nodeInfo);
          break;
      }

      return node;
    }

    public override void AddNode(NodeKind ruleType, SqlExpression expr) {
      if (expr == null)
        return;

      switch (ruleType) {
        case NodeKind.Returning:
          Select.AddColumn((SqlColumn)expr);
          break;
        default:
          base.AddNode(ruleType, expr);
          break;
      }
    }
  }
}
