/*
 * Three shortcut context names, with each value equal to its member name.
 */
namespace Devart.Shell
{
    internal static class ShortcutContexts
    {
        public const string TextEditor = "TextEditor";
        public const string Global = "Global";
        public const string WebBrowser = "WebBrowser";
    }
}
