/*
 * Builds the shared parts of INSERT, UPDATE and DELETE statements from parser callbacks.
 * CreateNode turns each rule's argument array into a node, then AddNode files that node into the
 * table, column, value or WHERE slot, which subclasses read when they build their statement. The
 * constructor creates Columns and Values empty, so AddNode can append without null checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Devart.Data;
using Devart.Common;
using Devart.Data.Expressions;
using Devart.Data.Internal;

namespace Devart.Data.Internal.Parser {

  internal class DmlBuilder : StatementBuilder {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SqlTable _table;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SqlExpression _where;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<SqlColumn> _columns;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<SqlExpression> _values;

    public DmlBuilder() {
      Columns = new List<SqlColumn>();
      Values = new List<SqlExpression>();
    }

    protected SqlTable Table {
      get { return _table; }
      set { _table = value; }
    }

    protected SqlExpression Where {
      get { return _where; }
      set { _where = value; }
    }

    protected List<SqlColumn> Columns {
      get { return _columns; }
      set { _columns = value; }
    }

    protected List<SqlExpression> Values {
      get { return _values; }
      set { _values = value; }
    }

    public override SqlExpression CreateNode(object[] nodeInfo) {
      SqlExpression node = null;

      NodeKind t = ArgumentReader.GetParameter<NodeKind>(nodeInfo, 0);

      switch (t) {
        // The raw name stored by the constructor is replaced by its ArgumentReader.CaseIdent form
        // before the table is returned.
        case NodeKind.ObjectName: {
            // 0 - rule
            // 1 - table name
            SqlTable table = new SqlTable(ArgumentReader.GetParameter<string>(nodeInfo, 1));
            table.Name = ArgumentReader.CaseIdent(table.Name);
            node = table;
            break;
          }
        case NodeKind.Where: {
            // 0 - rule
            // 1 - node
            node = ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1);
            break;
          }
        case NodeKind.Column:
        case NodeKind.UpdatePair: {
            // 0 - rule
            // 1 - column
            node = ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1);
            break;
          }
        // Rule kinds this builder does not know throw here, while AddNode silently ignores them.
        default:
          throw new NotImplementedException(t.ToString());
      }

      return node;
    }

    public override void AddNode(NodeKind ruleType, SqlExpression expr) {
      // A null node is dropped, so it never reaches a slot.
      if (expr == null)
        return;

      switch (ruleType) {
        // A later ObjectName or Where replaces the earlier one, while Column and UpdatePair nodes
        // append in arrival order. A Column node that is not a SqlColumn throws
        // InvalidCastException.
        case NodeKind.ObjectName:
          Table = (SqlTable)expr;
          break;
        case NodeKind.Column:
          Columns.Add((SqlColumn)expr);
          break;
        case NodeKind.UpdatePair:
          Values.Add(expr);
          break;
        case NodeKind.Where:
          Where = expr;
          break;
      }
    }
  }
}
