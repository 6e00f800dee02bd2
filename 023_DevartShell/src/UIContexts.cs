/*
 * Two UI context names, with each value equal to its member name.
 */
namespace Devart.Shell
{
    internal static class UIContexts
    {
        public const string Text = "Text";
        public const string Web = "Web";
    }
}
