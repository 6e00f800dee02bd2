/*
 * Fixes the provider identity strings for one cloud source. Primitive type lookup, column mapping
 * and SSDL naming all run unchanged in CloudManifestProvider.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class QuickBooksManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.QuickBooks"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "QuickBooks"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.QuickBooks.Entity.QuickBooksEntityProviderServices";
        }
    }
}
