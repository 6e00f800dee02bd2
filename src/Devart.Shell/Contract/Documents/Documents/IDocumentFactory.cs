using System.Text;

namespace Devart.Shell
{
    public interface IDocumentFactory
    {
        bool IsDocumentViewSupported(string moniker, string view);
        /// <summary>
        /// view is ref, so the factory can report a different view from the one requested.
        /// </summary>
        IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item);
        IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal);
    }
}
