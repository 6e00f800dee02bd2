using System;
using System.Data.Common;
using System.IO;

namespace EntityDeveloper
{
  public static partial class ProvidersManager
  {
    // The folder the provider's assembly is installed in; null when the provider is not
    // registered on this machine.
    public static string GetDevartProviderFolder(string providerInvariant)
    {
      DbProviderFactory factory;
      try
      {
        factory = DbProviderFactories.GetFactory(providerInvariant);
      }
      catch (ArgumentException)
      {
        return null;
      }
      return Path.GetDirectoryName(factory.GetType().Assembly.Location);
    }
  }
}
