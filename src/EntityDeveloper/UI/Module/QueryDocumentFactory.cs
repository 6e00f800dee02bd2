using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Devart.Shell;
using EntityDeveloper.Project;

namespace EntityDeveloper.NetShell
{
    [Guid("B5E03A92-6C14-4D7F-8E29-1A4F6B0C7D53")]
    internal interface IQueryDocumentFactoryService
    {
        IDocument CreateDocument();
    }

    // Query documents of the active model: a new one ("Query1", "Query2"...) or a query file.
    [Guid("3F2C8A71-5E94-4B1D-9A06-C7E2D4B8F153")]
    internal sealed class QueryDocumentFactory : IDocumentFactory, IQueryDocumentFactoryService
    {
        public static readonly QueryDocumentFactory Instance = new QueryDocumentFactory();

        private QueryDocumentFactory()
        {
        }

        public IDocument CreateDocument()
        {
            ModelProject project = ModelProjectManager.Current.ActiveProject;
            // With no active project no query document is made.
            if (project == null)
                return null;
            // A moniker with no folder part gives a bare file name.
            string folder = Path.GetDirectoryName(project.Moniker) ?? string.Empty;
            string moniker;
            // Takes the first number that is neither open nor on disk. With Query1 and Query2
            // taken, the new one is Query3.
            int index = 1;
            do
                moniker = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "Query{0}.eqry", index++));
            while (ServiceManager.Documents.FindDocument(moniker) != null || File.Exists(moniker));
            QueryDocument document = new QueryDocument(moniker, true);
            ((IModelContainer)document).Initialize(project.Model);
            DocumentUtils.CreateDocumentWindow(document);
            return document;
        }

        public bool IsDocumentViewSupported(string moniker, string view)
        {
            // No view is offered by moniker.
            return false;
        }

        public IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item)
        {
            QueryDocument document = new QueryDocument(moniker, createNew);
            ModelProject project = ModelProjectManager.Current.ActiveProject;
            ((IModelContainer)document).Initialize(project != null ? project.Model : null);
            // A new document has no file to load yet.
            if (!createNew)
                document.Load(moniker);
            return document;
        }

        public IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
        {
            // isModal is ignored.
            return CreateDocument(moniker, ref view, createNew, encoding, hierarchy, item);
        }
    }
}
