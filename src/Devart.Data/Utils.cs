namespace Devart.Common
{
    internal static class Utils
    {
        // Set by the design-time designers when a component is opened in a designer.
        internal static bool DesignMode;
    }
}
