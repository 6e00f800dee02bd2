using System.Collections;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// The shortcuts of one scheme in one shortcut context.
    public interface IShortcutTable : ICollection
    {
        IShortcutTableEntry this[int index] { get; }
        string ContextName { get; }
        /// <summary>
        /// Tables form a chain through InheritedTable, in the same way that contexts name an
        /// inherited context when they are added.
        /// </summary>
        IShortcutTable InheritedTable { get; }
        IShortcutScheme Scheme { get; }
        IShortcutTableEntry FindEntry(Shortcut firstKey, Shortcut secondKey);
        IShortcutTableEntry FindEntry(ICommand command);
        int Add(ICommand command, Shortcut firstKey, Shortcut secondKey);
        void Remove(IShortcutTableEntry entry);
        /// <summary>
        /// Found entries go into the caller's list rather than the result. includeInhetitance keeps
        /// its spelling as declared.
        /// </summary>
        bool GetConflicts(ArrayList entries, Shortcut firstKey, Shortcut secondKey, bool includeInhetitance);
        void RemoveConflicts(Shortcut firstKey, Shortcut secondKey);
    }
}
