/*
 * A named function call whose get-only Arguments list of LINQ expressions can still be changed in
 * place.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Devart.Common.Entity
{
  internal interface IDbFunctionExpression : IPrimitiveTypeUsage
  {
    string FunctionName { get; set; }
    List<Expression> Arguments { get; }
  }
}
