using System;
using System.Text;

namespace Devart.Shell
{
    /// The shell seen from the user interface: its mode and the opening of editors.
    [System.Runtime.InteropServices.Guid("B83E134D-BCA6-5F03-AAA7-F136A88E0BCF")]
    public interface IUIShell
    {
        GUIMode GUIMode { get; }
        bool OpenFile(string filePath, Encoding encoding);
        IDocumentWindow OpenEditor(string moniker, string initialView, Guid editorFactoryId, Encoding encoding, IHierarchy hierarchy, INode item);
    }
}
