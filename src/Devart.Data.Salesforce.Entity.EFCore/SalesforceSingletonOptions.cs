// Own code: the Salesforce classes part 062 names and no part holds, written from their callers.
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Data.Salesforce.Entity
{
  // The provider's command as the entity connection makes it.
  internal class SalesforceDbCommand : SalesforceCommand
  {
  }

  // The provider's options for the context: the provider version the options extension asks for.
  internal class SalesforceSingletonOptions : IRelationalOptionsProvider
  {
    private ProviderVersionBase version;

    public void Initialize(IDbContextOptions options)
    {
      version = ResolveProviderVersion(options.FindExtension<SalesforceOptionsExtension>());
    }

    public void Validate(IDbContextOptions options)
    {
    }

    public ProviderVersionBase GetOptions()
    {
      return version ?? ResolveProviderVersion(null);
    }

    protected virtual ProviderVersionBase ResolveProviderVersion(RelationalOptionsExtension extension)
    {
      return SalesforceProviderVersion.Instance;
    }
  }
}
