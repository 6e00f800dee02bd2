namespace Devart.Shell
{
    public interface IDocumentView
    {
        string Name { get; }
        string Caption { get; }
        string UIContext { get; }
        int ImageId { get; }
        bool Visible { get; set; }
        /// <summary>
        /// Get-only here, while DocumentView adds a public setter.
        /// </summary>
        IDocumentViewControl Control { get; }
    }
}
