/*
 * Public choices for handling nulls on insert, hidden from editors.
 */
using System.ComponentModel;

namespace Devart.Common.Entity
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum InsertNullBehaviour
  {
    InsertNull,
    InsertDefaultOrNull,
    InsertDefaultOrOmit,
    Omit
  }
}
