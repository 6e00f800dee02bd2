using System;
using System.Windows.Forms;

namespace Devart.Shell
{
  // Creates the shell's text editors and keeps track of the one that has the focus.
  public class TextEditorService : ITextEditorService, IService
  {
    private ITextEditor activeEditor;

    public event EventHandler ActiveEditorChanged;

    public ITextEditor ActiveEditor
    {
      get { return activeEditor; }
      set
      {
        if (activeEditor == value)
          return;
        activeEditor = value;
        EventHandler handler = ActiveEditorChanged;
        if (handler != null)
          handler(this, EventArgs.Empty);
      }
    }

    // Plain and RtfTextBox give the syntax editor (plain text until a language is set), CodeEditor
    // the code editor with its navigation bar, Hex the hex editor (an IHexEditor showing its Data).
    public ITextEditor CreateEditor(TextEditorType editorType)
    {
      ITextEditor editor;
      switch (editorType)
      {
        case TextEditorType.Plain:
        case TextEditorType.RtfTextBox:
          editor = new SyntaxEditor();
          break;
        case TextEditorType.CodeEditor:
          editor = new CodeEditor();
          break;
        case TextEditorType.Hex:
          editor = new HexTextEditor();
          break;
        default:
          throw new NotSupportedException("Editor type " + editorType + " is not supported.");
      }
      Track(editor);
      return editor;
    }

    // The editor is active while the focus is in it; it stops being so when the focus leaves it or
    // it is disposed.
    private void Track(ITextEditor editor)
    {
      Control control = editor as Control;
      if (control == null)
        return;
      control.Enter += delegate { ActiveEditor = editor; };
      control.Leave += delegate { if (activeEditor == editor) ActiveEditor = null; };
      control.Disposed += delegate { if (activeEditor == editor) ActiveEditor = null; };
    }

    public void Unload()
    {
      ActiveEditor = null;
    }
  }
}
