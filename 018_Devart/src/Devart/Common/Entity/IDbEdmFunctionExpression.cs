/*
 * Adds a namespace, a get-only full name, and aggregate, built-in, distinct and nilladic flags to
 * a function call expression.
 */
namespace Devart.Common.Entity
{
  internal interface IDbEdmFunctionExpression : IDbFunctionExpression, IPrimitiveTypeUsage
  {
    string NamespaceName { get; set; }
    string FullName { get; }
    bool IsAggregate { get; set; }
    bool IsBuiltIn { get; set; }
    bool IsDistinct { get; set; }
    bool IsNilladic { get; set; }
  }
}
