/*
 * Gives the cloud manifest base class a constant provider name, default manifest token and
 * provider services type name.
 */
namespace EntityDeveloper.EntityFramework {
  public sealed class ZohoDeskManifestProvider : CloudManifestProvider {

    public override string InvariantProviderName => "Devart.Data.ZohoDesk";

    public override string DefaultProviderManifestToken => "ZohoDesk";

    protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version) {
      // The version argument is unused, so every version maps to this one type name.
      return "Devart.Data.ZohoDesk.Entity.ZohoDeskEntityProviderServices";
    }
  }

}
