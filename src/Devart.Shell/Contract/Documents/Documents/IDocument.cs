using System;
using System.Windows.Forms;

namespace Devart.Shell
{
    public interface IDocument
    {
        string Name { get; set; }
        string Moniker { get; }
        string InitialView { get; }
        bool IsNew { get; }
        bool Modified { get; }
        bool ReadOnly { get; set; }
        bool Virtual { get; }
        bool CanUndo { get; }
        bool CanRedo { get; }
        int ImageId { get; }
        object UndoManager { get; }
        Control OutlineControl { get; }
        Guid EditorFactoryId { get; set; }
        IDocumentWindow Window { get; set; }
        IHierarchy Hierarchy { get; set; }
        INode Item { get; set; }
        DocumentViewCollection Views { get; }

        string MapLogicalView(string viewName);
        void Load(string fileName);
        void Reload(string fileName);
        void Save();
        void SetModified(bool modified);
        void Undo();
        void Redo();
        void OpenView(IDocumentView view);
        /// <summary>
        /// ref cancel lets the document refuse the switch before OnActiveViewChanged runs.
        /// </summary>
        void OnActiveViewChanging(IDocumentView view, ref bool cancel);
        void OnActiveViewChanged(IDocumentView view);
        /// <summary>
        /// saveOptions is ref, so the document can change how closing saves it.
        /// </summary>
        void OnClosing(ref SaveOptions saveOptions);
        void OnClose();
    }
}
