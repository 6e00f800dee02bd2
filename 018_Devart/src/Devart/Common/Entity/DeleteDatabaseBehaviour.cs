/*
 * Four deletion scopes, widening from model objects to the whole database, valued 0 to 3 in
 * declaration order.
 */
using System.ComponentModel;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Deletes database objects.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum DeleteDatabaseBehaviour : int
  {
    ModelObjectsOnly,
    AllSchemaObjects,
    Schema,
    Database,
  }
}
