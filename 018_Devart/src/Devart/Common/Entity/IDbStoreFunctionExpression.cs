/*
 * Adds a schema, command text, a concealed flag and a result-set parameter name to a function
 * call.
 */
namespace Devart.Common.Entity
{
  internal interface IDbStoreFunctionExpression : IDbFunctionExpression, IPrimitiveTypeUsage
  {
    string SchemaName { get; set; }
    string CommandText { get; set; }
    bool IsConcealedFunction { get; set; }
    string ResultSetParameterName { get; set; }
  }
}
