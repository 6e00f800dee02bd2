using System.Collections.Generic;
using Devart.Shell;
using EntityDeveloper.Project;

namespace EntityDeveloper.Common.Diagrams
{
    // Opens, creates and closes the document windows of a model project's diagrams.
    [System.Runtime.InteropServices.Guid("4D8B2E61-0F37-4A95-B1C6-9E2A7D5F3C18")]
    internal interface IDiagramDocumentFactoryService
    {
        IDocument CreateDocument(ModelProject project, ModelDiagram modelDiagram, List<Class> classesToAdd);
        IDocument OpenDocument(ModelProject project, ModelDiagram modelDiagram);
        bool RemoveDocument(ModelProject project, ModelDiagram modelDiagram);
    }
}
