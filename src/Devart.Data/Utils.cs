namespace Devart.Common
{
    public static class Utils
    {
        // Set by the design-time designers when a component is opened in a designer.
        public static bool DesignMode;
    }
}
