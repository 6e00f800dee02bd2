/*
 * Deletion scope: model objects only, or all schema objects; ModelObjectsOnly is zero.
 */
namespace Devart.Data.SQLite.Entity.Configuration
{
  public enum DeleteDatabaseBehaviour
  {
    ModelObjectsOnly,
    AllSchemaObjects,
  }
}
