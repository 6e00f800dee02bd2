/*
 * Only InsertNull (0) and Omit (3), the same numbers as the common enum.
 */
namespace Devart.Data.Salesforce.Entity.Configuration
{
  public enum InsertNullBehaviour
  {
    InsertNull = 0,
    Omit = 3,
  }
}
