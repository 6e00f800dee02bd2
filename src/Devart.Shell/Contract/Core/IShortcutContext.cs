using System.Windows.Forms;

namespace Devart.Shell
{
    /// A named scope in which shortcuts are looked up; it falls back to its inherited context.
    public interface IShortcutContext
    {
        string Name { get; set; }
        string DisplayName { get; set; }
        IShortcutContext InheritedContext { get; set; }
        ICommand ProcessFirstKey(Shortcut firstKey, out bool hasSecondKey);
        ICommand ProcesSecondKey(Shortcut firstKey, Shortcut secondKey);
        void RebuildShortcutIndexes();
    }
}
