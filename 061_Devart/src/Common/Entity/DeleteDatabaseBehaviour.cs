/*
 * Lists delete scopes. The attribute hides this public enum from editor completion lists.
 */
using System.ComponentModel;

namespace Devart.Common.Entity
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum DeleteDatabaseBehaviour
  {
    ModelObjectsOnly = 0,
    AllSchemaObjects = 1,
    Schema = 2,
    Database = 3
  }
}
