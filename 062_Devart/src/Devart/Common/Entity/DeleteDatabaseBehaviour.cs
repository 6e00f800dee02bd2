/*
 * Public enum of four deletion scopes, hidden from editor IntelliSense listings.
 */
using System.ComponentModel;

namespace Devart.Common.Entity
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum DeleteDatabaseBehaviour
  {
    ModelObjectsOnly,
    AllSchemaObjects,
    Schema,
    Database
  }
}
