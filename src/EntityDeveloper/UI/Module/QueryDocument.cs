using System.IO;
using System.Text;
using Devart.Shell;

namespace EntityDeveloper.NetShell
{
    // A query against the active model (in the model's query language) in a text editor; running it
    // shows its data in a data preview document. Saved as a query file.
    internal class QueryDocument : EdModelDocument, IQueryDocument
    {
        private const string ViewName = "Text";

        private readonly ITextEditor editor;
        private string fileName;

        public QueryDocument(string moniker, bool isNew)
            : base(ViewName)
        {
            editor = ServiceManager.GetService<ITextEditorService>().CreateEditor(TextEditorType.CodeEditor);
            editor.Document = this;
            fileName = moniker;
            Name = Path.GetFileName(moniker);
            IsNew = isNew;
            DocumentView view = new DocumentView(ViewName, ViewName, string.Empty, string.Empty, -1);
            views.Add(view);
            view.Control = (IDocumentViewControl)editor;
            view.Visible = true;
            // Every text change marks the document modified, including the text set by Load.
            editor.TextChanged += delegate { SetModified(true); };
            RegisterCommandHandlers("RunQuery", "EdQueryCommands", RunQuery_Invoke, RunQuery_Update);
        }

        public override string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public override object UndoManager
        {
            get { return editor.UndoManager; }
        }

        protected override IErrorProvider CreateErrorProvider()
        {
            return new QueryDocumentErrorProvider(this);
        }

        public override void Load(string fileName)
        {
            base.Load(fileName);
            editor.Text = File.ReadAllText(fileName, Encoding.UTF8);
            // Reset after setting the text, which the TextChanged handler has just marked
            // modified.
            SetModified(false);
        }

        public override void Save(string targetFilePath, int formatIndex, bool saveCopy)
        {
            // With no target the query goes back to its own file.
            string path = string.IsNullOrEmpty(targetFilePath) ? fileName : targetFilePath;
            File.WriteAllText(path, editor.Text, Encoding.UTF8);
            // A copy leaves the document's file, name and modified state as they were.
            if (saveCopy)
                return;
            fileName = path;
            Name = Path.GetFileName(path);
            IsNew = false;
            SetModified(false);
        }

        void IQueryDocument.RunQuery()
        {
            ModelQueryExecutor executor = Services.CreateQueryExecutor(Model);
            // A model without a query executor can't run queries, so an error is shown and nothing
            // runs.
            if (executor == null)
            {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "Queries are not supported for this model.");
                return;
            }
            executor.Query = editor.Text;
            Services.GetPreviewDocumentFactoryService().CreateDocument(Name, executor);
        }

        bool IQueryDocument.ExecuteEnabled
        {
            // Run is enabled only with a model and some query text.
            get { return Model != null && !editor.IsEmpty; }
        }

        private void RunQuery_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            ((IQueryDocument)this).RunQuery();
        }

        private void RunQuery_Update(ICommand command, ref CommandStatus status, object instance)
        {
            command.Enabled = ((IQueryDocument)this).ExecuteEnabled;
        }
    }
}
