/*
 * Registers one cloud provider by name only. The base class splices its invariant name into the
 * shared cloud manifest, and every version gets the same provider-services type.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class BigcommerceManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.Bigcommerce"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "Bigcommerce"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.Bigcommerce.Entity.BigcommerceEntityProviderServices";
        }
    }
}
