/*
 * Creates, opens and closes the editor document for one diagram of a model project, through a
 * single shared instance. Open documents are found by a moniker built from the diagram name and
 * the project moniker, so opening a diagram that is already shown only activates its window. Both
 * creating paths build an EdDocument, initialize it with the project's model, copy the project's
 * modified flag, then create and activate a document window.
 */
using System.Collections.Generic;
using Devart.Shell;
using EntityDeveloper.Common.Diagrams;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;

namespace EntityDeveloper
{
    internal sealed class DiagramDocumentFactoryService : IDiagramDocumentFactoryService
    {
        /// <summary>
        /// Built once by the static constructor and exposed through Current; the private
        /// constructor keeps other instances from being made.
        /// </summary>
        private static DiagramDocumentFactoryService current; 
        internal static DiagramDocumentFactoryService Current
        {
            get { return DiagramDocumentFactoryService.current; }
        }

        static DiagramDocumentFactoryService()
        {
            DiagramDocumentFactoryService.current = new DiagramDocumentFactoryService();
        }

        private DiagramDocumentFactoryService() :
            base()
        { }

        #region IDiagramDocumentFactoryService
        /// <summary>
        /// Always builds a new document, without first looking for an open one; passes true where
        /// OpenDocument passes project.IsNew, and hands classesToAdd to Initialize.
        /// </summary>
        public IDocument CreateDocument(ModelProject project, ModelDiagram modelDiagram, List<Class> classesToAdd)
        {
            var document = new EdDocument(modelDiagram, project.Moniker, true);
            document.Initialize(project.Model, classesToAdd);

            // Copies the project's dirty state so a window over an unsaved project starts out
            // marked modified.
            document.SetModified(project.Modified);
            var window = ServiceManager.Windows.CreateDocumentWindow(document);
            window.Activate();

            return document;
        }

        public IDocument OpenDocument(ModelProject project, ModelDiagram modelDiagram)
        {
            // check whether the diagram document is already opened
            var document = FindOpenedDocument(project, modelDiagram);            
            if (document != null)
            {
                document.Window.Activate();
                return document;
            }

            // If document was not found, we must create and open it.
            document = new EdDocument(modelDiagram, project.Moniker, project.IsNew);
            ((IModelContainer)document).Initialize(project.Model);

            document.SetModified(project.Modified);
            var window = ServiceManager.Windows.CreateDocumentWindow(document);
            window.Activate();
            return document;
        }

        /// <summary>
        /// Returns true when no document is open for the diagram or when closing it succeeds, and
        /// false only when CloseDocument returns false.
        /// </summary>
        public bool RemoveDocument(ModelProject project, ModelDiagram modelDiagram)
        {
            var document = FindOpenedDocument(project, modelDiagram);
            if (document != null)
            {
                if (!ServiceManager.Documents.CloseDocument(document, default(SaveOptions)))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// The as cast yields null both when nothing matches the moniker and when the match is not
        /// an EdDocument.
        /// </summary>
        private EdDocument FindOpenedDocument(ModelProject project, ModelDiagram modelDiagram)
        {
            string moniker = DiagramDocumentUtils.FormatMoniker(modelDiagram.Name, project.Moniker);
            return ServiceManager.Documents.FindDocument(moniker) as EdDocument;
        }
    }
}
