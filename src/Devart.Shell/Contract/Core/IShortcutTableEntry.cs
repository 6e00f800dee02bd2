using System.Windows.Forms;
using System.Xml;

namespace Devart.Shell
{
    /// A command bound to a key or a two-key chord.
    public interface IShortcutTableEntry
    {
        ICommand Command { get; }
        Shortcut FirstKey { get; }
        Shortcut SecondKey { get; }
        IShortcutTable Table { get; }
        bool Load(XmlReader reader);
        void Save(XmlWriter writer);
    }
}
