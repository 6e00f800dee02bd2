using System.Configuration;

namespace EntityDeveloper
{
  // The section of one ORM: the database providers (invariant names) its models may use.
  public class DatabaseProvidersSection : ConfigurationSection
  {
    [ConfigurationProperty("providers")]
    public ProviderElementCollection Providers { get { return (ProviderElementCollection)this["providers"]; } }
  }
}
