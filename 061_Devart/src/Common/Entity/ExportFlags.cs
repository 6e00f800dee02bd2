/*
 * Bit flags in which All is Header | Footer, that is 1 | 2 = 3.
 */
using System;

namespace Devart.Common.Entity
{
  [Flags]
  internal enum ExportFlags
  {
    None = 0,
    Header = 1,
    Footer = 2,
    All = 3
  }
}
