using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace EntityDeveloper
{
  // Reads the program's configuration (section group "entityDeveloper"): makes the ORM descriptors from the
  // types their plug-ins register and the vendors of the configured database providers.
  public class EdGenericConfiguration
  {
    public const string SectionName = "entityDeveloper";
    public static readonly EdGenericConfiguration Instance = new EdGenericConfiguration();

    private readonly Dictionary<string, object> ormProviders = new Dictionary<string, object>();

    private ProviderElementCollection GetSection(string name)
    {
      return ((ConfigurationManager.GetSection(SectionName + "/" + name) as EdConfigurationSection) ?? new EdConfigurationSection()).Providers;
    }

    // The descriptor registered under the name; null when none is, or when its plug-in isn't installed.
    public object GetOrmProvider(string name)
    {
      lock (ormProviders)
      {
        object provider;
        if (ormProviders.TryGetValue(name, out provider))
          return provider;
        ProviderElement element = GetSection("ormProviders")[name];
        if (element == null)
          return null;
        Type type = Type.GetType(element.Type, false);
        if (type != null)
        {
          provider = Activator.CreateInstance(type, true);
          ModelDescriptor descriptor = provider as ModelDescriptor;
          if (descriptor != null)
            descriptor.ConfigurationSectionName = element.Section;
        }
        ormProviders[name] = provider;
        return provider;
      }
    }

    public IEnumerable<object> GetOrmProviders()
    {
      return GetSection("ormProviders").Names.Select(GetOrmProvider).Where(p => p != null).ToList();
    }

    // The invariant names of all database providers the program serves.
    public List<string> GetDatabaseProviders()
    {
      return GetSection("databaseProviders").Names;
    }

    // The providers the named ORM section lists that the designer works with (a configured vendor, or
    // a server kind for ProvidersManager.GetVendor's own vendor); all served providers when there is no
    // such section.
    public List<string> GetDatabaseProviders(string sectionName)
    {
      DatabaseProvidersSection section = string.IsNullOrEmpty(sectionName) ? null : ConfigurationManager.GetSection(sectionName) as DatabaseProvidersSection;
      if (section == null)
        return GetDatabaseProviders();
      return section.Providers.Names.Where(p => ProvidersManager.IsSupportProvider(p, false)).ToList();
    }

    // A new vendor of the provider for the connection string.
    public Vendor GetDatabaseProvider(string providerName, string connectionString)
    {
      ProviderElement element = GetSection("databaseProviders")[providerName];
      if (element == null)
        throw new EDApplicationException(string.Format("Provider '{0}' is not configured.", providerName));
      Type type = Type.GetType(element.Type, true);
      return (Vendor)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { connectionString }, null);
    }
  }
}
