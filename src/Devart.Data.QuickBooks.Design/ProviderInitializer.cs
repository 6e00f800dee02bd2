using System.Runtime.CompilerServices;

namespace Devart.Data.QuickBooks.Design
{
    // Initializes the provider (its static set-up) before the first designer uses it.
    internal static class ProviderInitializer
    {
        public static void Initialize()
        {
            RuntimeHelpers.RunClassConstructor(typeof(QuickBooksConnection).TypeHandle);
        }
    }
}
