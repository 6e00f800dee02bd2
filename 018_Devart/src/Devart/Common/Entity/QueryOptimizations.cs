/*
 * Combinable optimization flags; Default switches on both named flags, and None switches on none.
 */
using System;

namespace Devart.Common.Entity
{
  [Flags]
  internal enum QueryOptimizations
  {
    None = 0x0,
    SubQueryElimination = 0x1,
    DetachQueryCompilationContext = 0x2,
    Default = SubQueryElimination | DetachQueryCompilationContext
  }
}
