namespace Devart.Shell
{
    /// <summary>
    /// All three ref values pass along the handler chain, so any handler can change the options,
    /// the target or cancel.
    /// </summary>
    public delegate void DocumentSavingEventHandler(IDocument document, ref SaveOptions saveOptions, ref string targetMoniker, ref bool cancel);
}
