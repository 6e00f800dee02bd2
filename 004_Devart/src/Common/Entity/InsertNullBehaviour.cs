/*
 * Four choices for inserting nulls, numbered 0 to 3, also hidden from IntelliSense listings.
 */
using System.ComponentModel;

namespace Devart.Common.Entity
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum InsertNullBehaviour
  {
    InsertNull = 0,
    InsertDefaultOrNull = 1,
    InsertDefaultOrOmit = 2,
    Omit = 3,
  }
}
