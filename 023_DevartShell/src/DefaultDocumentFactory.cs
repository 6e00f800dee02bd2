using System;
using System.Text;
using System.Runtime.InteropServices;
using Devart.Shell.Utils;
using System.IO;

namespace Devart.Shell
{    
    /// <summary>
    /// Provides an implementation of the DocumentFactory interface.
    /// </summary>
    [Guid("87A1D022-9A78-4341-A418-5832CAFB12AD")]
    internal sealed class DefaultDocumentFactory : IDocumentFactory
    {
        /// <summary>
        /// Initializes a new instance of the DefaultDocumentFactory class.
        /// </summary>
        public DefaultDocumentFactory()
        {
        }

        #region IDocumentFactory Members

        /// <summary>
        /// Determines whether the specified document and view pair is supported by the document factory.
        /// </summary>
        /// <param name="moniker">A string that uniquely identifies the document. Typically this is the path to the document.</param>
        /// <param name="view">The view of the document.</param>
        /// <returns>True if the document and view pair is supported by the document factory, false otherwise.</returns>
        public bool IsDocumentViewSupported(string moniker, string view)
        {
            return view == "Text";
        }

        /// <summary>
        /// Creates a document object.
        /// </summary>
        /// <param name="moniker">A string that uniquely identifies the document. Typically this is the path to the document.</param>
        /// <param name="view">The view of the document. This value is passed by reference so the default view can be set on output, e.g. "Design". If the view is invalid, the document factory sets this value to "Text".</param>
        /// <param name="createNew">If true, the document factory creates a new document, otherwise an existing document is opened.</param>
        /// <param name="encoding">The default encoding of the file document.</param>
        /// <param name="hierarchy">Specifies the IHierarchy object for which the editor is being created, or null.</param>
        /// <param name="item">Specifies an INode object for which the editor is being created, or null.</param>
        /// <returns>The new document object.</returns>
        public IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item)
        {
            // This overload always passes false for isModal.
            return CreateDocument(moniker, ref view, createNew, encoding, hierarchy, item, false);
        }


        public IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
        {
            // Opening a file that does not exist returns null rather than throwing; a new document
            // skips this check because its file need not exist yet.
            if (!createNew && !File.Exists(moniker))
                return null;

            IDocument res = null;

            // The extension is compared case-insensitively, so "a.Xml" and "b.SNIPPET" both open
            // as XML documents.
            switch (FileUtils.GetExtension(moniker).ToUpperInvariant())
            {
                case "XML":
                case "SNIPPET":
                    // A null or empty view defaults to "Text", the only view
                    // IsDocumentViewSupported accepts; a view passed in is left as it is.
                    if (string.IsNullOrEmpty(view)) view = "Text";
                    res = new XmlDocument(moniker, encoding, hierarchy, item, createNew);
                    break;
                default:
                    if (string.IsNullOrEmpty(view)) view = "Text";
                    res = new TextDocument(moniker, encoding, hierarchy, item);
                    break;
            }

            // Only an existing file is loaded from disk, and only when the document implements
            // IPersistFileFormat; a new document starts empty and other types are returned
            // unloaded.
            if (!createNew && res is IPersistFileFormat)
            {
                try
                {
                    res.Load(moniker);
                }
                catch
                {
                    // On a failed load the half-built document is disposed if it is IDisposable,
                    // and the exception is rethrown unchanged, so the caller never gets a partly
                    // loaded document.
                    IDisposable cm = res as IDisposable;
                    if (cm != null) cm.Dispose();
                    throw;
                }
            }
            return res;
        }
        #endregion
    }
}
