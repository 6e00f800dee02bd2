using System.Text;
using Devart.Shell;
using EntityDeveloper.Project;

namespace EntityDeveloper.NetShell
{
    [System.Runtime.InteropServices.Guid("E0A67C35-2B98-4F1E-9D04-6C3B8A51F279")]
    internal interface ITemplateDocumentFactoryService
    {
        void OpenDocument(string fileName);
        void OpenDocument(ModelProject project, ModelTemplate modelTemplate);
    }

    // Opens templates in the template editor: a template file through the shell (the template
    // document factory then finds its template in the active model), a template of a project directly.
    internal sealed class TemplateDocumentFactoryService : ITemplateDocumentFactoryService
    {
        public static readonly TemplateDocumentFactoryService Instance = new TemplateDocumentFactoryService();

        private TemplateDocumentFactoryService()
        {
        }

        public void OpenDocument(string fileName)
        {
            ServiceManager.UIShell.OpenEditor(fileName, "Template", typeof(TemplateDocumentFactory).GUID, Encoding.UTF8, null, null);
        }

        public void OpenDocument(ModelProject project, ModelTemplate modelTemplate)
        {
            TemplateDocumentFactory.Instance.CreateDocument(project, modelTemplate);
        }
    }
}
