// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;

namespace VelneNo.Editor
{
  [Flags]
  public enum DrawState
  {
    None = 0,
    Selection = 0x1,
    SyntaxError = 0x2
  }
}
