#if NETCOMPACTFRAMEWORK
#endif

using Devart.Common;
using Devart.Data;
using Devart.Data.Expressions;
using Devart.Data.Internal;

namespace Devart.Data.Internal.Parser {
  internal class DeleteBuilder : DmlBuilder {
    public DeleteBuilder() {
    }

    public override SqlExpression Build() {
      SqlDelete d = new SqlDelete();
      d.Table = Table;
      d.Where = Where;
      return d;
    }
  }
}
