using System.Collections;

namespace Devart.Shell
{
    public interface IShortcutTableCollection : ICollection
    {
        IShortcutTable this[int index] { get; }
        /// <summary>
        /// Looked up by context name, the same text a table reports as ContextName.
        /// </summary>
        IShortcutTable this[string contextName] { get; }
        IShortcutTable Add(string context);
        void Remove(IShortcutTable table);
    }
}
