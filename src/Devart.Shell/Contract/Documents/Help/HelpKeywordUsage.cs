namespace Devart.Shell
{
    // Full keywords are used both to describe the context and to look up F1 help.
    public enum HelpKeywordUsage
    {
        Description,
        Full,
        F1Keyword = Full
    }
}
