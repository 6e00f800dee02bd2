/*
 * Holds the shortcut context name Global, whose value equals its name.
 */
namespace Devart.Shell
{
    internal static partial class ShortcutContexts
    {
        public const string Global = "Global";
    }
}
