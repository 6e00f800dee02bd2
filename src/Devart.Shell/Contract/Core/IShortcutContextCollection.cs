using System.Collections;

namespace Devart.Shell
{
    public interface IShortcutContextCollection : ICollection
    {
        IShortcutContext this[string name] { get; }
        IShortcutContext this[int index] { get; }
        /// <summary>
        /// This overload builds the context from names. The other overload takes an existing
        /// context and returns an int.
        /// </summary>
        IShortcutContext Add(string name, string displayName, string inheritedContextName);
        int Add(IShortcutContext shortcutContext);
        void Remove(IShortcutContext shortcutContext);
    }
}
