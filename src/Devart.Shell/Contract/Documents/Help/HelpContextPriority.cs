namespace Devart.Shell
{
    // Keywords of higher-priority contexts are preferred; 0 means "take the parent's priority".
    public enum HelpContextPriority
    {
        None,
        Empty,
        ActiveDocumentWindow,
        ActiveToolWindow
    }
}
