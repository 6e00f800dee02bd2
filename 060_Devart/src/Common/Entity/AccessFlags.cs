/*
 * Bit flags; All (3) equals Read (1) ORed with Write (2).
 */
namespace Devart.Common.Entity
{
  using System;

  [Flags]
  internal enum AccessFlags
  {
    None = 0,
    Read = 1,
    Write = 2,
    All = 3,
  }
}
