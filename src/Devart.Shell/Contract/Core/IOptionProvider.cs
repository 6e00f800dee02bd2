namespace Devart.Shell
{
    /// Implemented by modules that supply option groups and option pages.
    public interface IOptionProvider
    {
        IOptionGroup CreateOptionGroup(string groupId);
        IOptionPage CreateOptionPage(string pageId);
    }
}
