/*
 * Supplies the cloud manifest base class with a fixed provider name, default manifest token and
 * services type name.
 */
namespace EntityDeveloper.EntityFramework {
  public sealed class ZohoBooksManifestProvider : CloudManifestProvider {

    public override string InvariantProviderName => "Devart.Data.ZohoBooks";

    public override string DefaultProviderManifestToken => "ZohoBooks";

    protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version) {
      // Returns the same type name whatever version is passed.
      return "Devart.Data.ZohoBooks.Entity.ZohoBooksEntityProviderServices";
    }
  }

}
