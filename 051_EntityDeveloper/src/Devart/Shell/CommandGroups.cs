/*
 * Holds two command group names, each value spelled the same as its field.
 */
namespace Devart.Shell
{
    internal static class CommandGroups
    {
        public const string Standard = "Standard";
        public const string TextEditor = "TextEditor";
    }
}
