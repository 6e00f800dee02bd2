using System;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// <summary>
    /// ServiceManager.Shortcuts resolves this interface through this GUID. A registration under any
    /// other id is never found by that property.
    /// </summary>
    [System.Runtime.InteropServices.Guid("19375C52-40D0-5355-9B0B-EC449D32FC92")]
    public interface IShortcutManager
    {
        IShortcutScheme ActiveScheme { get; set; }
        IShortcutSchemeCollection Schemes { get; }
        IShortcutContextCollection Contexts { get; }
        IShortcutContext ActiveContext { get; }
        bool InCommandShortcutProcessing { get; }
        event EventHandler ActiveSchemeChanged;
        event KeyEventHandler KeyDown;
        event KeyEventHandler KeyUp;
    }
}
