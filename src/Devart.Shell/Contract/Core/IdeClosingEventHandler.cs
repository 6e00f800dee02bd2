namespace Devart.Shell
{
    /// <summary>
    /// All handlers of a multicast event share cancel by ref, so each one sees, and may overwrite,
    /// the value an earlier handler left.
    /// </summary>
    public delegate void IdeClosingEventHandler(ref bool cancel);
}
