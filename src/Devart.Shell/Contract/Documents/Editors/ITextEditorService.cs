using System;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("BC7EDFBE-9326-583E-9EBB-C4C64CDC593D")]
    public interface ITextEditorService
    {
        /// <summary>
        /// The setter lets callers switch the active editor; ActiveEditorChanged announces the
        /// change.
        /// </summary>
        ITextEditor ActiveEditor { get; set; }
        ITextEditor CreateEditor(TextEditorType editorType);
        event EventHandler ActiveEditorChanged;
    }
}
