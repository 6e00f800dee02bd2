namespace Devart.Shell
{
    /// <summary>
    /// Raised before the outline changes, with the node about to change.
    /// </summary>
    public delegate void OutlineChangingEventHandler(IOutlineNode node);
}
