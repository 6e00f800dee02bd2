using System;

namespace Devart.Shell
{
    // Flags of a document factory's dialog filter, as stored with the factory registration.
    [Flags]
    public enum FilterUsages
    {
        None = 0,
        Open = 1,
        FindDialog = 2,
        Project = 4,
        AnyFileAllowed = 8,
        NonFilesEditing = 0x10,
        AllFilters = Open | FindDialog | Project,
        IncludeFilterInCommonFilesMask = 0x100
    }
}
