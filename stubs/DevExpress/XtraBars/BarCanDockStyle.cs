// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;

namespace DevExpress.XtraBars
{
  [Flags]
  public enum BarCanDockStyle { None = 0, Left = 1, Top = 2, Right = 4, Bottom = 8, All = 15 }
}
