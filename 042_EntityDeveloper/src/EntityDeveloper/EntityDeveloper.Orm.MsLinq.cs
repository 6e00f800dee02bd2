/*
 * Supplies one shared provider descriptor whose ProviderBase overrides return a fixed GUID, the
 * name "MsLinq" and the service key "SQLProviderID".
 */
namespace EntityDeveloper
{
    internal class MsLinqProviderInfo : ProviderBase
    {
        internal static readonly MsLinqProviderInfo Instance;

        static MsLinqProviderInfo()
        {
            Instance = new MsLinqProviderInfo();
        }

        /// <summary>
        /// Private, so code outside the class gets the one Instance built in the static
        /// constructor.
        /// </summary>
        private MsLinqProviderInfo()
        {
        }

        public override System.Guid GetProviderId()
        {
            // Each call parses the same string, so the returned Guids compare equal.
            return new System.Guid("763F1BD0-306D-47fc-8310-1BD6FB6FEF41");
        }

        public override string GetProviderName()
        {
            return "MsLinq";
        }

        public override string GetServiceKey()
        {
            return "SQLProviderID";
        }
    }
}
