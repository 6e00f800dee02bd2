/*
 * Names one cloud provider for CloudManifestProvider, which does all type mapping. The default
 * token is the only token returned, because the base class ignores the requested version.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class DynamicsManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.Dynamics"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "Dynamics"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.Dynamics.Entity.DynamicsEntityProviderServices";
        }
    }
}
