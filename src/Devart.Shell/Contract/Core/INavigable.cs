namespace Devart.Shell
{
    /// Something that can navigate to the objects named by a navigation path.
    public interface INavigable
    {
        bool IsPathSupported(NavigationPath path);
    }
}
