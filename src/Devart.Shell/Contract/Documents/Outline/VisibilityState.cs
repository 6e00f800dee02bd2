namespace Devart.Shell
{
    // How an outline node is shown: itself, only through its children, or not at all.
    public enum VisibilityState
    {
        Visible,
        Collapsed,
        Hidden
    }
}
