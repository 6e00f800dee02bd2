using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.NetShell;

namespace EntityDeveloper.Project
{
    // The open model projects and the active one: creating, finding, saving and closing them.
    internal sealed class ModelProjectManager
    {
        private static readonly ModelProjectManager current = new ModelProjectManager();
        private readonly List<ModelProject> projects = new List<ModelProject>();
        private ModelProject activeProject;

        private ModelProjectManager()
        {
        }

        public static ModelProjectManager Current
        {
            get { return current; }
        }

        public event ModelProjectHandler ActiveProjectChanged;
        public event ModelProjectHandler ProjectClosed;

        public IEnumerable<ModelProject> OpenedProjects
        {
            // A copy, so a caller can close projects while it walks the list.
            get { return projects.ToArray(); }
        }

        public ModelProject ActiveProject
        {
            get { return activeProject; }
            set
            {
                // Setting the same project again raises no event.
                if (activeProject == value)
                    return;
                activeProject = value;
                ModelProjectHandler handler = ActiveProjectChanged;
                if (handler != null)
                    handler(value);
            }
        }

        public ModelProject FindProject(string moniker)
        {
            // Monikers match case-insensitively with the invariant culture, so "a.edml" and
            // "A.EDML" find the same project.
            return projects.FirstOrDefault(p => string.Equals(p.Moniker, moniker, StringComparison.InvariantCultureIgnoreCase));
        }

        public ModelProject FindProject(ContextModel model)
        {
            return projects.FirstOrDefault(p => p.Model == model);
        }

        // A new project becomes the active one.
        public ModelProject CreateProject(string moniker, ContextModel model, bool isNew)
        {
            ModelProject project = new ModelProject(moniker, model, isNew);
            projects.Add(project);
            ActiveProject = project;
            return project;
        }

        // Offers to save a modified project (Cancel keeps it open and gives false), then closes its
        // document windows and drops it.
        public bool CloseProject(ModelProject project)
        {
            // No project counts as closed.
            if (project == null)
                return true;
            if (project.Modified || project.IsNew)
            {
                DialogResult answer = MessageBox.Show(ServiceManager.Windows.DialogOwner,
                    string.Format("Save changes to {0}?", Path.GetFileName(project.Moniker)),
                    ServiceManager.Messages.DefaultCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel)
                    return false;
                // Saving can still fail or be cancelled in the Save As dialog; the project then
                // stays open. "No" closes it without saving.
                if (answer == DialogResult.Yes && !SaveProject(project, DiagramDocumentUtils.IsMicrosoftFile(Path.GetExtension(project.Moniker))))
                    return false;
            }
            List<IDocument> documents = project.OpenedDocuments.ToList();
            // NoSave because the model was just saved or its changes declined. If the shell
            // refuses to close a document, the project stays.
            if (documents.Count > 0 && !ServiceManager.Documents.CloseDocuments(documents, SaveOptions.NoSave))
                return false;
            RemoveProject(project);
            return true;
        }

        // Drops the project without asking (its documents are closed).
        public void RemoveProject(ModelProject project)
        {
            // A project that isn't open, or was removed already, is left alone and raises no
            // event.
            if (!projects.Remove(project))
                return;
            project.UndoManager.Clear();
            if (activeProject == project)
                ActiveProject = projects.LastOrDefault();
            ModelProjectHandler handler = ProjectClosed;
            if (handler != null)
                handler(project);
        }

        // Writes the model file and its settings, and the layouts of the open diagrams (for the
        // Microsoft formats, the layouts of every open diagram, changed or not). A new project asks
        // for its file name first.
        public bool SaveProject(ModelProject project, bool isDiagramSaving)
        {
            if (project == null)
                return false;
            if (project.IsNew)
                return SaveProjectAs(project);
            Save(project, project.Moniker, isDiagramSaving);
            return true;
        }

        public bool SaveProjectAs(ModelProject project)
        {
            if (project == null)
                return false;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "Save Model As";
                string[] filters = project.Model.GetModelDescriptor().FileFilters;
                // With no filters the dialog keeps its default filter.
                if (filters != null && filters.Length > 0)
                    dialog.Filter = string.Join("|", filters);
                dialog.FileName = Path.GetFileName(project.Moniker);
                string folder = Path.GetDirectoryName(project.Moniker);
                // A folder that no longer exists isn't offered as the start folder.
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                    dialog.InitialDirectory = folder;
                if (dialog.ShowDialog(ServiceManager.Windows.DialogOwner) != DialogResult.OK)
                    return false;
                // The diagrams' layouts too, which the new file has none of yet.
                Save(project, dialog.FileName, true);
            }
            return true;
        }

        private static void Save(ModelProject project, string fileName, bool isDiagramSaving)
        {
            // The file is written first. If the serializer throws, the moniker, IsNew and the
            // modified flag keep their old values.
            Services.GetModelSerializer(project.Model).Save(fileName);
            project.Moniker = fileName;
            project.IsNew = false;
            foreach (EdDocument document in project.OpenedDiagrams)
            {
                // Every diagram hears of the save, even one whose layout wasn't written.
                if (isDiagramSaving || document.Modified)
                    document.SaveLayout();
                document.OnProjectSaved(project);
            }
            // Cleared only after every diagram is done.
            project.SetModified(false);
        }
    }
}
