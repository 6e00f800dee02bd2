using System;
using System.Collections.Generic;
using System.Linq;
using Devart.ObjectModel;
using Devart.Shell;
using EntityDeveloper.NetShell;

namespace EntityDeveloper.Project
{
    // One open model file: its model, its undo stack and change tracking, and the document windows
    // of its diagrams and templates.
    internal sealed class ModelProject
    {
        private readonly ContextModel model;
        private readonly ModelUndoManager undoManager = new ModelUndoManager();
        private readonly ProjectChangeListener changeListener;
        private readonly NotificationMediator mediator;
        private bool modified;

        public ModelProject(string moniker, ContextModel model, bool isNew)
        {
            Moniker = moniker;
            this.model = model;
            IsNew = isNew;
            mediator = new NotificationMediator(new SchemaModelServices(model), undoManager);
            Services.GetUndoHelper(model).NotificationMediator = mediator;
            changeListener = new ProjectChangeListener(this);
            mediator.AddListener(changeListener);
            mediator.Subscribe(model);
            undoManager.UndoneOrRedone += delegate { SetModified(true); };
        }

        public string Moniker { get; internal set; }

        public ContextModel Model
        {
            get { return model; }
        }

        public bool IsNew { get; internal set; }

        public bool Modified
        {
            get { return modified; }
        }

        public NotificationMediator NotificationMediator
        {
            get { return mediator; }
        }

        public ModelUndoManager UndoManager
        {
            get { return undoManager; }
        }

        public IEnumerable<EdDocument> OpenedDiagrams
        {
            get { return ServiceManager.Documents.OfType<EdDocument>().Where(d => d.Model == model).ToList(); }
        }

        public IEnumerable<TemplateDocument> OpenedTemplates
        {
            get { return ServiceManager.Documents.OfType<TemplateDocument>().Where(d => d.ModelTemplate != null && d.ModelTemplate.Model == model).ToList(); }
        }

        // Every open document of the model: its diagrams, its templates and the other model documents.
        public IEnumerable<IDocument> OpenedDocuments
        {
            get { return ServiceManager.Documents.OfType<IDocument>().Where(d => d is IModelContainer && ((IModelContainer)d).Model == model).ToList(); }
        }

        // The project's state goes to every open diagram window, whose captions show it.
        public void SetModified(bool value)
        {
            modified = value;
            foreach (EdDocument document in OpenedDiagrams)
                document.SetModified(value);
        }

        // Brings the diagram whose view file is view (or, with none, the default diagram) forward.
        public void Activate(string view)
        {
            ModelDiagram diagram = model.Settings.Diagrams.FirstOrDefault(d => string.Equals(d.ViewFile, view, StringComparison.InvariantCultureIgnoreCase))
                ?? model.Settings.Diagrams.FirstOrDefault(d => d.DefaultDiagram)
                ?? model.Settings.Diagrams.FirstOrDefault();
            ModelProjectManager.Current.ActiveProject = this;
            if (diagram != null)
                OpenDiagram(diagram);
        }

        // Adds a new diagram to the model and opens it with classesToAdd on it; a default diagram
        // becomes the model's default one.
        public IDocument CreateDiagram(string name, List<Class> classesToAdd, bool defaultDiagram)
        {
            ModelDiagram diagram = new ModelDiagram(name, model);
            if (defaultDiagram)
                foreach (ModelDiagram d in model.Settings.Diagrams)
                    d.DefaultDiagram = false;
            diagram.DefaultDiagram = defaultDiagram;
            model.Settings.AddDiagram(diagram);
            return DiagramDocumentFactoryService.Current.CreateDocument(this, diagram, classesToAdd);
        }

        public IDocument OpenDiagram(ModelDiagram diagram)
        {
            return DiagramDocumentFactoryService.Current.OpenDocument(this, diagram);
        }

        // Marks the project modified on any edit of its model made outside undo and redo.
        private sealed class ProjectChangeListener : ModelChangeListener
        {
            private readonly ModelProject project;

            public ProjectChangeListener(ModelProject project)
                : base(project.Model)
            {
                this.project = project;
            }

            protected override void OnPropertyChanged(object owner, string propertyName)
            {
                project.SetModified(true);
            }

            protected override void OnListChanged(object listOwner, NotifyCollectionChangedEventArgs e)
            {
                project.SetModified(true);
            }
        }
    }
}
