/*
 * Only the three names differ from the shared cloud behavior. The invariant name also replaces the
 * placeholder provider name in the embedded manifest text read by the base class.
 */
namespace EntityDeveloper.EntityFramework
{
    public sealed class FreshBooksManifestProvider : CloudManifestProvider
    {
        public override string InvariantProviderName
        {
            get { return "Devart.Data.FreshBooks"; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return "FreshBooks"; }
        }

        protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
        {
            return "Devart.Data.FreshBooks.Entity.FreshBooksEntityProviderServices";
        }
    }
}
