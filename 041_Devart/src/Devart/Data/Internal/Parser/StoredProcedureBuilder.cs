/*
 * Builds a SqlStoredProcedure from parser callbacks. The procedure name arrives as an ObjectName
 * node carried in a SqlTable, and arguments arrive as ProcArgument nodes. AddNode keeps the name
 * and appends arguments in order, and Build returns a new call node that shares the builder's
 * argument list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Devart.Common;
using Devart.Data;
using Devart.Data.Expressions;
using Devart.Data.Internal;

namespace Devart.Data.Internal.Parser {

  internal class StoredProcedureBuilder : StatementBuilder {
    protected string procedureName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private List<SqlExpression> _arguments;

    public StoredProcedureBuilder() {
      _arguments = new List<SqlExpression>();
    }

    protected List<SqlExpression> Arguments {
      get { return _arguments; }
      set { _arguments = value; }
    }

    public override SqlExpression CreateNode(object[] nodeInfo) {
      SqlExpression node = null;

      NodeKind t = ArgumentReader.GetParameter<NodeKind>(nodeInfo, 0);
      switch (t) {
        case NodeKind.ObjectName: {
            // 0 - rule
            // 1 - node
            SqlTable table = new SqlTable(ArgumentReader.GetParameter<string>(nodeInfo, 1));
            table.Name = ArgumentReader.CaseIdent(table.Name);
            node = table;
            break;
          }
        case NodeKind.ProcArgument: {
            // 0 - rule
            // 1 - node
            node = ArgumentReader.GetParameter<SqlExpression>(nodeInfo, 1);
            break;
          }
        default:
          throw new NotImplementedException(t.ToString());
      }
      return node;
    }

    public override void AddNode(NodeKind ruleType, SqlExpression expr) {
      // Null nodes and unknown kinds are ignored, and a later ObjectName replaces the earlier
      // name.
      if (expr == null)
        return;
      
      switch (ruleType) {
        case NodeKind.ObjectName:
          procedureName = ((SqlTable)expr).Name;
          break;
        case NodeKind.ProcArgument:
          Arguments.Add(expr);
          break;
      }
    }

    public override SqlExpression Build() {
      // procedureName stays null if no ObjectName node was added.
      SqlStoredProcedure sp = new SqlStoredProcedure();
      sp.Name = procedureName;
      sp.Arguments = Arguments;
      return sp;
    }
  }
}
