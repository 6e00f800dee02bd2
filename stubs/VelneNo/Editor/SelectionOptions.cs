// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;

namespace VelneNo.Editor
{
  [Flags]
  public enum SelectionOptions
  {
    None = 0,
    HideNativeCaret = 0x1
  }
}
