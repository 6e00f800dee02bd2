/*
 * Enumerates constraint kinds, with None as the zero value.
 */
namespace Devart.Common.Entity
{
  internal enum ConstraintKind
  {
    None = 0,
    Primary = 1,
    Unique = 2,
    Foreign = 3
  }
}
