/*
 * Four database-deletion choices numbered 0 to 3, hidden from IntelliSense listings.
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
    Database = 3,
  }
}
