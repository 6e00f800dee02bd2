// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;

namespace VelneNo.Syntax
{
  // What a syntax node is: named, a root of its scope, complete, expandable in lists, outlined...
  [Flags]
  public enum SyntaxNodeOptions
  {
    None = 0,
    NamedNode = 0x1,
    Root = 0x2,
    WellFormed = 0x4,
    ExpandableNode = 0x8,
    Outlining = 0x10,
    AllowEmptyName = 0x20,
    Defined = 0x40,
    Used = 0x80,
    BlockNode = 0x100
  }
}
