// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;

namespace VelneNo.Syntax
{
  [Flags]
  public enum SyntaxOptions
  {
    None = 0,
    DisableInheritEmpty = 0x1
  }
}
