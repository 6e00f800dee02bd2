/*
 * Opens template documents either from a project's ModelTemplate or from a moniker. For a
 * ModelTemplate, a document already in the project's OpenedTemplates is reused and activated;
 * otherwise a new TemplateDocument gets a window, and RemoveDocument closes the opened one with a
 * save prompt. For a moniker, the active project's templates are searched, and the match, or the
 * bare moniker, becomes a new TemplateDocument.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Devart.Shell;
using System.IO;
using System.ComponentModel.Design;
using Devart.Shell.Controls;
using System.Drawing.Design;
using Devart.Shell.Utils;
using System.Windows.Forms;
using EntityDeveloper.Project;

namespace EntityDeveloper.NetShell
{
    [Guid("EB9A5F6E-14FB-4d28-A95F-F9B6631BA4C9")]
    internal class TemplateDocumentFactory : IDocumentFactory
    {
        internal static readonly TemplateDocumentFactory Instance = new TemplateDocumentFactory();

        public const string DefaultTemplateName = "Template";

        private TemplateDocumentFactory()
        {
        }

        public IDocument CreateDocument(ModelProject project, ModelTemplate modelTemplate)
        {
            var existedDocument = FindOpenedDocument(project, modelTemplate);
            if (existedDocument != null)
            {
                ((IWindow)existedDocument.Window).Activate();
                return existedDocument;
            }

            var document = new TemplateDocument(modelTemplate);
            DocumentUtils.CreateDocumentWindow(document);
            return document;
        }

        /// <summary>
        /// Returns false only when CloseDocument returns false; a template with no opened document
        /// counts as removed.
        /// </summary>
        public bool RemoveDocument(ModelProject project, ModelTemplate modelTemplate)
        {
            var document = FindOpenedDocument(project, modelTemplate);
            if (document != null)
            {
                if (!ServiceManager.Documents.CloseDocument(document, SaveOptions.Prompt))
                    return false;
            }
            return true;
        }

        private EdModelDocument FindOpenedDocument(ModelProject project, ModelTemplate modelTemplate)
        {
            // Yields the first opened document whose ModelTemplate equals the given one, or null.
            return (from od in project.OpenedTemplates
                    where od.ModelTemplate == modelTemplate
                    select od).FirstOrDefault();
        }

        public bool IsDocumentViewSupported(string moniker, string view)
        {
            // This factory claims no moniker and view pair.
            return false;
        }

        /// <summary>
        /// Both interface overloads ignore view, encoding, hierarchy, item and isModal, and unlike
        /// the ModelTemplate overload they neither reuse an opened document nor create a window.
        /// </summary>
        IDocument IDocumentFactory.CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
        {
            return CreateDocument(moniker, createNew);
        }

        IDocument IDocumentFactory.CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item)
        {
            return CreateDocument(moniker, createNew);
        }

        private TemplateDocument CreateDocument(string moniker, bool createNew)
        {
            var project = ModelProjectManager.Current.ActiveProject;
            if (project != null)
            {
                ModelTemplate template = null;
                var moniker_file_name = Path.GetFileName(moniker);
                var moniker_file_name_wo_ex = Path.GetFileNameWithoutExtension(moniker);

                // A template matches, case-insensitively, if its FullFileName equals the whole
                // moniker; for a non-predefined template, if its FullFileName equals the moniker's
                // file name; for a predefined one, if its Name equals that file name without
                // extension. Example: moniker "C:\P\Custom.tmpl" matches a user template with
                // FullFileName "Custom.tmpl" or a predefined template named "Custom"; the first
                // match in list order wins.
                foreach (var t in project.Model.Settings.Templates)
                {
                    if (string.Compare(t.FullFileName, moniker, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                            t.Type != TemplateType.Predefined && string.Compare(t.FullFileName, moniker_file_name, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                            t.Type == TemplateType.Predefined && string.Compare(t.Name, moniker_file_name_wo_ex, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        template = t;
                        break;
                    }
                }

                if (template != null)
                    return new TemplateDocument(template);
                else
                    return new TemplateDocument(moniker);
            }
            else
                return new TemplateDocument(moniker);
        }
    }
}
