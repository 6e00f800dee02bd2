// Own code: the constructor that SalesforceEntityProviderServices.GetDbProviderManifest calls; the manifest
// reads the embedded ProviderManifest.xml of this assembly (LoadProviderManifest).
namespace Devart.Data.Salesforce.Entity
{
  internal partial class SalesforceProviderManifest
  {
    public SalesforceProviderManifest(SalesforceProvider provider)
      : base(provider, LoadProviderManifest(provider))
    {
    }
  }
}
