/*
 * Three command group names, with each value equal to its member name.
 */
namespace Devart.Shell
{
     internal static class CommandGroups
    {
        public const string Standard = "Standard";
        public const string WebBrowser = "WebBrowser";
        public const string Help = "Help";
    }
}
