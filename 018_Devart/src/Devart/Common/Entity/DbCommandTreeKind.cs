/*
 * Five kinds of command tree: query, the three row changes, and function.
 */
using System.Data.Common.CommandTrees;

using Devart.Data.SQLite;

namespace Devart.Common.Entity
{
  internal enum DbCommandTreeKind
  {
    Query,
    Update,
    Insert,
    Delete,
    Function
  }
}
