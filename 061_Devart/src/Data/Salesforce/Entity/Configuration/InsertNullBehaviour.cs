/*
 * Null-insert choices whose values, 0 and 3, match the same-named members of the common
 * InsertNullBehaviour.
 */
namespace Devart.Data.Salesforce.Entity.Configuration
{
  public enum InsertNullBehaviour
  {
    InsertNull = 0,
    Omit = 3
  }
}
