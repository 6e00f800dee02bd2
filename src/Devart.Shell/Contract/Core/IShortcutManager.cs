using System;
using System.Windows.Forms;

namespace Devart.Shell
{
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
