#if NETCOMPACTFRAMEWORK
#endif

using Devart.Common;
using Devart.Data;
using Devart.Data.Expressions;
using Devart.Data.Internal;

namespace Devart.Data.Internal.Parser {
  internal class JoinChain {
    private SqlInput _from;
    private SqlJoin _joinNode;
    private int _count;

    public JoinChain() {
    }

    public void AddInput(SqlInput table) {
      if (_from == null)
        _from = table;
      else {
        if (_joinNode != null) {
          _joinNode.Right = table;
        }
        else {
          _joinNode = new SqlJoin();
          _joinNode.JoinType = SqlJoinType.Cross;
          _joinNode.Left = _from;
          _joinNode.Right = table;
          _count++;
        }
      }
    }

    public void AddJoin(SqlJoin join) {
      if (_joinNode == null) {
        _joinNode = join;
        _joinNode.Left = _from;
      }
      else {
        join.Left = _joinNode;
        _joinNode = join;
      }
      _count++;
    }

    public SqlInput GetRoot() {
      if (_joinNode == null)
        if (_from != null)
          return _from;
        else
          return null;
      return _joinNode;
    }
  }
}
