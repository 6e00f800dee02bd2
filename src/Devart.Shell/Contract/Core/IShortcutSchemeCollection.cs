using System.Collections;

namespace Devart.Shell
{
    public interface IShortcutSchemeCollection : ICollection
    {
        IShortcutScheme this[int index] { get; }
        IShortcutScheme this[string name] { get; }
        IShortcutScheme Add(string name, string displayName);
        /// <summary>
        /// Takes an existing scheme as originalScheme alongside the new name and display name.
        /// </summary>
        IShortcutScheme Add(string name, string displayName, IShortcutScheme originalScheme);
        void Remove(IShortcutScheme shortcutScheme);
    }
}
