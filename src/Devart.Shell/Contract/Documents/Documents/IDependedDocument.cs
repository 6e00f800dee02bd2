namespace Devart.Shell
{
    /// A document that belongs to another one (its parent) and is shown as part of it.
    public interface IDependedDocument : IDocument
    {
        IDocument ParentDocument { get; }
    }
}
