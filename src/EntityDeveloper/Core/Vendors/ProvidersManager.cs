using System;

namespace EntityDeveloper
{
  public static partial class ProvidersManager
  {
    // Whether the designer works with the provider: it is configured or has a server kind, as
    // GetVendor needs. With throwIfNot an unsupported name raises the error GetVendor would.
    public static bool IsSupportProvider(string providerName, bool throwIfNot)
    {
      bool supported = !String.IsNullOrEmpty(providerName) && (servers.ContainsKey(providerName) || SupportedProviders.Contains(providerName));
      if (!supported && throwIfNot)
        throw new EDApplicationException("Provider " + providerName + " not supported.");
      return supported;
    }
  }
}
