using System.ComponentModel;

namespace Devart.Common.Entity
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum InsertNullBehaviour
  {
    InsertNull,
    InsertDefaultOrNull,
    InsertDefaultOrOmit,
    /// <summary>
    /// Null columns are omitted in the INSERT command 
    /// </summary>
    Omit
  }
}
