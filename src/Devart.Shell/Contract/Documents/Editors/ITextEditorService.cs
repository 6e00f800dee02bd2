using System;

namespace Devart.Shell
{
    public interface ITextEditorService
    {
        ITextEditor ActiveEditor { get; set; }
        ITextEditor CreateEditor(TextEditorType editorType);
        event EventHandler ActiveEditorChanged;
    }
}
