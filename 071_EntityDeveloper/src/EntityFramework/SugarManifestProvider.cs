/*
 * Binds a cloud source to the shared manifest by returning constant names. The manifest token
 * stays the same for any server version passed to the base class.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class SugarManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.Sugar"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "Sugar"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.Sugar.Entity.SugarEntityProviderServices";
        }
    }
}
