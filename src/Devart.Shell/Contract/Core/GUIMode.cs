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
        ExternalResources,
        // The hosted shell run by an installer (it only builds its UI cache).
        Setup
    }
}
