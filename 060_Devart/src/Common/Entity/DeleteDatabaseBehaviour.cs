/*
 * Public four-value enum hidden from IntelliSense by EditorBrowsableState.Never.
 */
namespace Devart.Common.Entity
{
  using System.ComponentModel;

  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum DeleteDatabaseBehaviour
  {
    ModelObjectsOnly = 0,
    AllSchemaObjects = 1,
    Schema = 2,
    Database = 3,
  }
}
