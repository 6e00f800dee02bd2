namespace Devart.Shell
{
    /// <summary>
    /// cancel is shared by ref across all handlers, so a later handler sees, and can reset, what an
    /// earlier one set.
    /// </summary>
    public delegate void DocumentClosingEventHandler(IDocument document, ref bool cancel);
}
