namespace Devart.Shell
{
    public interface IDocumentWindow : IWindow
    {
        IDocument Document { get; }
        IDocumentView ActiveView { get; set; }
        IHierarchy Hierarchy { get; }
        INode Item { get; }
        bool DrawBorders { get; set; }
        /// <summary>
        /// Redeclares IWindow.HelpContext without its setter. Through an IDocumentWindow reference
        /// only the getter is seen, so assigning it needs a cast to IWindow.
        /// </summary>
        IHelpContext HelpContext { get; }
        void SwapViews(IDocumentView view1, IDocumentView view2);
        void OnViewOpen(IDocumentView view);
        void CloseView(IDocumentView view);
        void OnDocumentStateChanged();
        void OnDocumentClosed();
    }
}
