/*
 * Extends the DML builder for INSERT with RETURNING support. A Returning rule starts a select over
 * the current table, and later Returning nodes become that select's columns. Build hands the
 * builder's lists to the SqlInsert by reference.
 */
using System.Diagnostics;

using Devart.Common;
using Devart.Data;
using Devart.Data.Expressions;
using Devart.Data.Internal;

namespace Devart.Data.Internal.Parser {
  using System.Data.Common;

  internal class InsertBuilder : DmlBuilder {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SqlSelect _returning;

    public InsertBuilder() {
    }

    protected SqlSelect Select {
      get { return _returning; }
      set { _returning = value; }
    }

    public override SqlExpression Build() {
      SqlInsert i = new SqlInsert();
      i.Table = Table;
      i.Columns = Columns;
      i.Values = Values;
      i.Returning = Select;
      return i;
    }

    public override SqlExpression CreateNode(object[] nodeInfo) {
      SqlExpression node = null;
      NodeKind t = ArgumentReader.GetParameter<NodeKind>(nodeInfo, 0);
      switch (t) {
        // From takes whatever Table holds at this moment, so the ObjectName node must be added
        // first or From stays null. A second Returning rule replaces the earlier select.
        case NodeKind.Returning:  {                          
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
          // This throws NullReferenceException if no Returning node was created first.
          Select.AddColumn((SqlColumn)expr);
          break;
        default:
          base.AddNode(ruleType, expr);
          break;
      }
    }
  }
}
