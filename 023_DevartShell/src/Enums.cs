/*
 * Enums with explicitly assigned values for output actions, search modes, search patterns and view
 * layouts. Because the values are explicit, reordering members does not change them.
 */
namespace Devart.Shell
{
    internal enum OutputAction
    {
        Clear = 0,
        OutputError = 1,
        OutputText = 2,
        SetActivePane = 3,
        StartGroup = 4,
        EndGroup = 5,
    }

    public enum SearchMode
    {
        Find = 0,
        Replace = 1,
        FindInFiles = 2,
        ReplaceInFiles = 3,
    }

    public enum SearchPattern
    {
        Regex = 0,
        Wildcard = 1,
        Simple = 2,
    }

    internal enum ViewLayout
    {
        Normal = 0,
        Splitted = 1,
    }
}
