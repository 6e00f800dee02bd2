/*
 * Three constant overrides identify this cloud source. CloudManifestProvider puts the invariant
 * name into the manifest text and does all column and type mapping.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class ZohoManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.Zoho"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "Zoho"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.Zoho.Entity.ZohoEntityProviderServices";
        }
    }
}
