/*
 * Lists ways to handle null values on insert. The attribute hides this enum from editor
 * completion.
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
    Omit = 3
  }
}
