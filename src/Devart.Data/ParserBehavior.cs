using System;

namespace Devart.Common
{
    // What a statement parser leaves out of the statement it reads.
    [Flags]
    public enum ParserBehavior
    {
        Default = 0,
        SkipOrderBy = 1,
        // Every clause parsed (nothing skipped).
        All = Default
    }
}
