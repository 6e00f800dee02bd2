namespace Devart.Shell
{
    // Full keywords are used both to describe the context and to look up F1 help.
    public enum HelpKeywordUsage
    {
        Description,
        Full,
        F1Keyword = Full,
        // Keywords for the IDE's dynamic help and its search filter.
        Dynamic,
        FilterSearch
    }
}
