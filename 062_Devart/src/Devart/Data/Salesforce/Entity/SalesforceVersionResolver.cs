/*
 * Resolves the Salesforce provider version from the options extension.
 */
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace Devart.Data.Salesforce.Entity
{
  internal class SalesforceVersionResolver : SalesforceSingletonOptions
  {
    public SalesforceVersionResolver()
    {
    }

    protected override ProviderVersionBase ResolveProviderVersion(RelationalOptionsExtension extension)
    {
      // Without an extension there is nothing to read, so the shared default version is returned.
      if (extension == null)
        return SalesforceProviderVersion.Instance;
      return base.ResolveProviderVersion(extension);
    }
  }
}
