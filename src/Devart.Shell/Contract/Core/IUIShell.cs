using System;
using System.Text;

namespace Devart.Shell
{
    /// The shell seen from the user interface: its mode and the opening of editors.
    public interface IUIShell
    {
        GUIMode GUIMode { get; }
        IDocumentWindow OpenEditor(string moniker, string initialView, Guid editorFactoryId, Encoding encoding, IHierarchy hierarchy, INode item);
    }
}
