using System.IO;
using Devart.Shell;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.NetShell
{
    // A code generation template in the template editor: a template of the active model, or a
    // template file by itself. Saving writes the editor's text to the template's file; predefined
    // templates are read-only.
    internal class TemplateDocument : EdModelDocument
    {
        private const string ViewName = "Template";

        private readonly ModelTemplate modelTemplate;
        private readonly string fileName;
        private readonly TemplateEditorFrame frame;

        public TemplateDocument(ModelTemplate modelTemplate)
            : base(ViewName)
        {
            this.modelTemplate = modelTemplate;
            // Predefined templates get no file name: Moniker then falls back to Name, and Save
            // never runs for them because they are read-only.
            fileName = modelTemplate.Type != TemplateType.Predefined ? modelTemplate.FullFileName : string.Empty;
            Name = modelTemplate.Name;
            frame = new TemplateEditorFrame(modelTemplate, this);
            ((IModelContainer)this).Initialize(modelTemplate.Model);
            InitView();
        }

        public TemplateDocument(string fileName)
            : base(ViewName)
        {
            this.fileName = fileName;
            Name = Path.GetFileName(fileName);
            frame = new TemplateEditorFrame(fileName, this);
            InitView();
        }

        private void InitView()
        {
            IsNew = false;
            // Only predefined model templates are read-only; a template file opened by itself
            // (modelTemplate null) is always editable.
            ReadOnly = modelTemplate != null && modelTemplate.Type == TemplateType.Predefined;
            DocumentView view = new DocumentView(ViewName, ViewName, EdUIContexts.Template, string.Empty, -1);
            views.Add(view);
            view.Control = frame;
            view.Visible = true;
            // The document's modified state follows the editor's, in both directions, so saving
            // and undoing back to the saved text both clear it.
            frame.TemplateModified += delegate(bool modified) { SetModified(modified); };
        }

        public ModelTemplate ModelTemplate
        {
            get { return modelTemplate; }
        }

        public override string FileName
        {
            get { return fileName; }
            // Assignments are ignored: the file name stays what the constructor set.
            set { }
        }

        public override string Moniker
        {
            get { return string.IsNullOrEmpty(fileName) ? Name : fileName; }
        }

        public override object UndoManager
        {
            get { return frame.UndoManager; }
        }

        public override void Save(string targetFilePath, int formatIndex, bool saveCopy)
        {
            if (ReadOnly)
                return;
            // An empty target path saves to the document's own file.
            string path = string.IsNullOrEmpty(targetFilePath) ? fileName : targetFilePath;
            File.WriteAllText(path, frame.TemplateBody);
            // A saved copy only writes the file; the model template's text and the modified flag
            // stay as they were.
            if (modelTemplate != null && !saveCopy)
                modelTemplate.TemplateText = frame.TemplateBody;
            if (!saveCopy)
                SetModified(false);
        }
    }
}
