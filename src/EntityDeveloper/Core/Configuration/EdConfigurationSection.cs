using System.Configuration;

namespace EntityDeveloper
{
  // A list of the program's section group "entityDeveloper": the ORM descriptors (ormProviders) or the
  // database providers (vendors) it serves (databaseProviders), as <add/> lines.
  public class EdConfigurationSection : ConfigurationSection
  {
    [ConfigurationProperty("", IsDefaultCollection = true)]
    public ProviderElementCollection Providers { get { return (ProviderElementCollection)this[""]; } }
  }
}
