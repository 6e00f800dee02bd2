using System.Configuration;

namespace EntityDeveloper
{
  // The program's own section: the ORM descriptors and the database providers (vendors) it serves.
  public class EdConfigurationSection : ConfigurationSection
  {
    [ConfigurationProperty("ormProviders")]
    public ProviderElementCollection OrmProviders { get { return (ProviderElementCollection)this["ormProviders"]; } }

    [ConfigurationProperty("databaseProviders")]
    public ProviderElementCollection DatabaseProviders { get { return (ProviderElementCollection)this["databaseProviders"]; } }
  }
}
