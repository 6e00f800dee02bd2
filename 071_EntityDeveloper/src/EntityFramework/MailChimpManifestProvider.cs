/*
 * Answers with fixed names for the invariant provider, the default manifest token and the
 * provider-services type. All storage type mappings are inherited from CloudManifestProvider.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class MailChimpManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.MailChimp"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "MailChimp"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.MailChimp.Entity.MailChimpEntityProviderServices";
        }
    }
}
