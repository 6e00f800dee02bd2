/*
 * Public SQLite copy of the common insert-null choices, in the same member order.
 */
namespace Devart.Data.SQLite.Entity.Configuration
{
  public enum InsertNullBehaviour
  {
    InsertNull,
    InsertDefaultOrNull,
    InsertDefaultOrOmit,
    Omit,
  }
}
