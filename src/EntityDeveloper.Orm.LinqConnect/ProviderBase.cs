using System;

namespace EntityDeveloper
{
  // The provider identity (LinqConnectProvider) on the plug-in's usage base: the provider's id,
  // name and registry key are the ORM's id, file suffix and registry value name.
  internal abstract class ProviderBase : LicenseStatusBase
  {
    public abstract Guid ProviderId { get; }
    public abstract string ProviderName { get; }
    public abstract string ProviderKey { get; }

    public override Guid OrmId
    {
      get { return ProviderId; }
    }

    public override string OrmSuffix
    {
      get { return ProviderName; }
    }

    public override string GetRegistryValueName()
    {
      return ProviderKey;
    }
  }
}
