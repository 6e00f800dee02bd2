namespace Devart.Shell
{
    /// The views of a document, by position or by name.
    public interface IDocumentViewCollection
    {
        int Count { get; }
        IDocumentView this[int index] { get; }
        IDocumentView this[string name] { get; }
    }
}
