/*
 * Gives CloudManifestProvider an invariant name, a default manifest token and a provider-services
 * type name. Nothing else is overridden, so its type mappings match the sibling cloud providers.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class ExactTargetManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.ExactTarget"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "ExactTarget"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.ExactTarget.Entity.ExactTargetEntityProviderServices";
        }
    }
}
