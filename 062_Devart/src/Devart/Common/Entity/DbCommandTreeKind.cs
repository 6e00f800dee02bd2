/*
 * Kinds of command tree: query, three data-changing operations and function.
 */
namespace Devart.Common.Entity
{
  internal enum DbCommandTreeKind
  {
    Query = 0,
    Update = 1,
    Insert = 2,
    Delete = 3,
    Function = 4,
  }
}
