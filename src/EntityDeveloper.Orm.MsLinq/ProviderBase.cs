using System;

namespace EntityDeveloper
{
  // The provider identity (MsLinqProviderInfo) on the plug-in's usage base: the provider's id,
  // name and service key are the ORM's id, file suffix and registry value name.
  internal abstract class ProviderBase : LicenseBase
  {
    public abstract Guid GetProviderId();
    public abstract string GetProviderName();
    public abstract string GetServiceKey();

    public override Guid OrmId
    {
      get { return GetProviderId(); }
    }

    public override string OrmSuffix
    {
      get { return GetProviderName(); }
    }

    public override string GetRegistryValueName()
    {
      return GetServiceKey();
    }
  }
}
