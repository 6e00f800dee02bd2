using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace Devart.Shell
{
    // Base of the shell's documents: keeps the name, file, state flags and views, and tells the
    // window and the document service about state changes.
    public class Document : IDocument, IDisposable
    {
        protected DocumentViewCollection views = new DocumentViewCollection();
        protected string name;
        protected bool isNew = true;
        private bool modified;
        private string fileName;

        protected Document(IHierarchy hierarchy, INode item, string initialView)
        {
            Hierarchy = hierarchy;
            Item = item;
            InitialView = initialView;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public virtual string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        // File documents are known by their path, others by their name.
        public virtual string Moniker
        {
            get { return string.IsNullOrEmpty(FileName) ? Name : FileName; }
        }

        public string InitialView { get; set; }

        public bool IsNew
        {
            get { return isNew; }
            set { isNew = value; }
        }

        public virtual bool Modified
        {
            get { return modified; }
        }

        public bool ReadOnly { get; set; }
        public virtual bool Virtual { get { return false; } }
        public virtual bool CanUndo { get { return Modified; } }
        // A document without an undo manager of its own keeps no redo history and undoes nothing
        // by itself; documents that keep one override these.
        public virtual bool CanRedo { get { return false; } }
        public virtual void Undo() { }
        public virtual void Redo() { }
        public virtual int ImageId { get { return -1; } }
        public virtual object UndoManager { get { return null; } }
        public virtual Control OutlineControl { get { return null; } }
        public Guid EditorFactoryId { get; set; }
        public IDocumentWindow Window { get; set; }
        public IHierarchy Hierarchy { get; set; }
        public INode Item { get; set; }
        public DocumentViewCollection Views { get { return views; } }

        public virtual string MapLogicalView(string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
                return string.Empty;
            IDocumentView view = views[viewName];
            return view != null ? view.Name : string.Empty;
        }

        public virtual void Load(string fileName)
        {
            FileName = fileName;
            Name = Path.GetFileName(fileName);
            isNew = false;
        }

        // Re-reads the file after an outside change and reports the reload to the document service.
        public virtual void Reload(string fileName)
        {
            Load(fileName);
            SetModified(false);
            IDocumentService documents = ServiceManager.TryGetService<IDocumentService>();
            if (documents != null)
                documents.NotifyDocumentChanged(this, true);
        }

        public virtual void Save()
        {
            Save(FileName, -1, false);
        }

        public virtual void Save(string fileName, int formatIndex, bool saveCopy)
        {
            throw new NotSupportedException();
        }

        public virtual void GetFormatList(IList formatList, ref int currentFormatIndex)
        {
        }

        public virtual void SetModified(bool modified)
        {
            bool changed = this.modified != modified;
            this.modified = modified;
            if (Window != null)
                Window.OnDocumentStateChanged();
            if (changed)
            {
                IDocumentService documents = ServiceManager.TryGetService<IDocumentService>();
                if (documents != null)
                    documents.NotifyDocumentChanged(this, false);
            }
        }

        // Makes the view visible and lets the window show it.
        public virtual void OpenView(IDocumentView view)
        {
            view.Visible = true;
            if (Window != null)
                Window.OnViewOpen(view);
        }

        // Lets a document refuse text it cannot show; Load aborts when this returns false.
        protected virtual bool CanOpenText(string text)
        {
            return true;
        }

        protected virtual void CreateViewControl(IDocumentView view)
        {
        }

        public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
        {
        }

        public virtual void OnActiveViewChanged(IDocumentView view)
        {
        }

        public virtual void OnClosing(ref SaveOptions saveOptions)
        {
        }

        public virtual void OnClose()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // The document owns the controls of its views.
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            foreach (IDocumentView view in views)
            {
                IDisposable control = view.Control as IDisposable;
                if (control != null)
                    control.Dispose();
            }
        }
    }
}
