using System.Windows.Forms;
using System.Xml;

namespace Devart.Shell
{
    /// A named set of shortcut tables, one per shortcut context.
    public interface IShortcutScheme
    {
        string Name { get; }
        string DisplayName { get; }
        IShortcutTableCollection ShortcutTables { get; }
        void AssignCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey);
        void RemoveCommandShortcut(string commandName, string commandGroup, string context, Shortcut firstKey, Shortcut secondKey);
        /// <summary>
        /// Returns an array, whereas IShortcutTable.GetConflicts fills a caller's ArrayList and
        /// returns a bool instead.
        /// </summary>
        IShortcutTableEntry[] GetConflicts(Shortcut firstKey, Shortcut secondKey);
        void Load(bool loadDefault);
        void Save();
        void SaveToXml(XmlWriter writer);
    }
}
