/*
 * Public editor-hidden flags where Default is just SubQueryElimination, unlike the common enum's
 * two-flag Default.
 */
using System;
using System.ComponentModel;

namespace Devart.Data.SQLite.Entity.Configuration
{
  [Flags]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum QueryOptimizations
  {
    None = 0x0,
    SubQueryElimination = 0x1,
    Default = SubQueryElimination
  }
}
