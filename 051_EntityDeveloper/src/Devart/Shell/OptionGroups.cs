/*
 * Holds the option group name Shell, whose value matches its field name.
 */
namespace Devart.Shell
{
    internal static partial class OptionGroups
    {
        public const string Shell = "Shell";
    }
}
