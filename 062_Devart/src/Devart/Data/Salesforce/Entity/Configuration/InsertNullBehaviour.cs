/*
 * Salesforce subset of null-insertion modes, with Omit kept at 3.
 */
namespace Devart.Data.Salesforce.Entity.Configuration
{
  public enum InsertNullBehaviour
  {
    InsertNull = 0,
    Omit = 3
  }
}
