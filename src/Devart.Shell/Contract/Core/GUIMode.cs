namespace Devart.Shell
{
    public enum GUIMode
    {
        Default,
        Normal = Default,
        MdiWindows,
        Windowed = MdiWindows
    }
}
