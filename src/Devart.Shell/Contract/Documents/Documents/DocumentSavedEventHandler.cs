namespace Devart.Shell
{
    /// <summary>
    /// oldMoniker keeps the moniker from before the save, since DocumentSaving may have redirected
    /// the target.
    /// </summary>
    public delegate void DocumentSavedEventHandler(IDocument document, string oldMoniker);
}
