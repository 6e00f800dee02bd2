/*
 * Option group names. UnexpectedError reads the TraceLevel option from the Shell group.
 */
namespace Devart.Shell
{
    internal static class OptionGroups
    {
        public const string Text = "Text";
        public const string Shell = "Shell";
    }
}
