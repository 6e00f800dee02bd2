using System;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.NetShell
{
    // The languages of the code editors the designer's dialogs put in place of their text boxes.
    public enum ParserType
    {
        Sql,
        SqlServer,
        EntitySql,
        Xml,
        CSharp,
        Basic
    }

    public static class DocumentUtils
    {
        // Shows the document in a new document window and brings it forward.
        public static IDocumentWindow CreateDocumentWindow(IDocument document)
        {
            IDocumentWindow window = ServiceManager.Windows.CreateDocumentWindow(document);
            if (window != null)
                window.Activate();
            return window;
        }

        // Puts the shell's code editor in the place of control (same parent, position, bounds,
        // anchor, dock, name, text and tab index) and hands it back through control; textChanged
        // follows the editor's text. The shell's code editor has one syntax for every language.
        public static void CreateCodeEditor(ref Control control, ParserType parserType, EventHandler<TextChangedEventArgs> textChanged = null)
        {
            ITextEditor editor = ServiceManager.GetService<ITextEditorService>().CreateEditor(TextEditorType.CodeEditor);
            Control editorControl = (Control)editor;
            editorControl.Bounds = control.Bounds;
            editorControl.Anchor = control.Anchor;
            editorControl.Dock = control.Dock;
            editorControl.Name = control.Name;
            editorControl.TabIndex = control.TabIndex;
            editor.Text = control.Text;
            Control parent = control.Parent;
            if (parent != null)
            {
                int index = parent.Controls.GetChildIndex(control);
                parent.Controls.Remove(control);
                parent.Controls.Add(editorControl);
                parent.Controls.SetChildIndex(editorControl, index);
            }
            control.Dispose();
            if (textChanged != null)
                editor.TextChanged += textChanged;
            control = editorControl;
        }
    }
}
