// Own code: the shared bases of the providers' app.config sections (<Devart.Data.MySql.Entity> and the like);
// a provider's section adds its own properties and copies what it reads into its provider configuration.
using System.Configuration;

namespace Devart.Common.Entity
{
    public abstract class EntityProviderConfigurationSection : ConfigurationSection
    {
    }

    public class EntityProviderSqlFormattingConfigurationSection : ConfigurationElement
    {
    }

    public class EntityProviderWorkaroundConfigurationSection : ConfigurationElement
    {
    }

    public class EntityProviderCodeFirstConfigurationSection : ConfigurationElement
    {
    }

    public class EntityProviderQueryConfigurationSection : ConfigurationElement
    {
    }

    public class EntityProviderDmlConfigurationSection : ConfigurationElement
    {
    }

    public class EntityProviderConcurentBatchUpdateConfigurationSection : ConfigurationElement
    {
    }

    public class EntityProviderForeignKeyConfigurationElement : ConfigurationElement
    {
    }

    public class EntityProviderSchemaConfigurationElement : ConfigurationElement
    {
    }

    // The base of a provider's configuration groups.
    public abstract class DbEntityProviderConfig
    {
    }
}
