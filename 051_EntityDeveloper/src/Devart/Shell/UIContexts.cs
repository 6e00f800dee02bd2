/*
 * Holds the single UI context name Text, whose value equals its field name.
 */
namespace Devart.Shell
{
    internal static class UIContexts
    {
        public const string Text = "Text";
    }
}
