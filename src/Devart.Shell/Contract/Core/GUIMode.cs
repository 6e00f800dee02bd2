namespace Devart.Shell
{
    public enum GUIMode
    {
        Default,
        Normal = Default,
        MdiWindows,
        Windowed = MdiWindows,
        // The hosted shell under an IDE run for automation, or one that keeps its resources apart.
        Automation,
        ExternalResources
    }
}
