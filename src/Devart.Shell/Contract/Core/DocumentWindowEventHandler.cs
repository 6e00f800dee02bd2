namespace Devart.Shell
{
    /// <summary>
    /// Passes the window, its view and the view it had before.
    /// </summary>
    public delegate void DocumentWindowEventHandler(IDocumentWindow window, IDocumentView view, IDocumentView oldView);
}
