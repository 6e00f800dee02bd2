/*
 * Supplies the three names one cloud provider needs: invariant name, default manifest token and
 * provider-services type. Every type mapping comes from CloudManifestProvider, and the services
 * type ignores the version.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class BigQueryManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.BigQuery"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "BigQuery"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.BigQuery.Entity.BigQueryEntityProviderServices";
        }
    }
}
