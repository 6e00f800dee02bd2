/*
 * Public enum hidden from IntelliSense; values 0 to 3 run from InsertNull to Omit.
 */
namespace Devart.Common.Entity
{
  using System.ComponentModel;

  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum InsertNullBehaviour
  {
    InsertNull = 0,
    InsertDefaultOrNull = 1,
    InsertDefaultOrOmit = 2,
    Omit = 3,
  }
}
