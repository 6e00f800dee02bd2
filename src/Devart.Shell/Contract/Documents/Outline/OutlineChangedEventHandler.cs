namespace Devart.Shell
{
    /// <summary>
    /// errorMessage carries the failure text of a rebuild, alongside the changed node.
    /// </summary>
    public delegate void OutlineChangedEventHandler(IOutlineNode node, bool buildDelay, string errorMessage);
}
