using System;

namespace Devart.Shell
{
    // Search operations a search target supports.
    [Flags]
    public enum FindReplaceOperations
    {
        None = 0,
        Find = 0x1,
        FindAll = 0x2,
        FindFromBottom = 0x4,
        FindSelection = 0x8,
        ReplaceAll = 0x10,
        MarkAll = 0x20,
        RegularExpressions = 0x40,
        Wildcards = 0x80,
        // The IDE's find dialog: replacing (also limited to the current match), regular
        // expressions, and its own options.
        Replace = 0x100,
        ReplaceLimited = 0x200,
        RegExp = RegularExpressions,
        VSSpecific = 0x400
    }
}
