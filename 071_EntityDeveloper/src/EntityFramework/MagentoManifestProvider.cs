/*
 * Plugs one more source into the cloud manifest logic through three constant strings.
 * GetDbProviderServicesTypeName returns the same type name whatever EntityFrameworkVersion it
 * receives.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class MagentoManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.Magento"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "Magento"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.Magento.Entity.MagentoEntityProviderServices";
        }
    }
}
