/*
 * Statement categories: None is zero, then eight kinds numbered 1 to 8.
 */
namespace Devart.Common.Entity
{
  internal enum StatementKind
  {
    None = 0,
    Select = 1,
    Insert = 2,
    Update = 3,
    Delete = 4,
    Merge = 5,
    Upsert = 6,
    Query = 7,
    Execute = 8,
  }
}
