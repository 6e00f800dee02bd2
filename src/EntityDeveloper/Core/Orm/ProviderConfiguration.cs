using System;
using System.Configuration;

namespace EntityDeveloper.Configuration
{
  // An ORM plug-in's own configuration section ("entityDeveloper/<Orm>"): the providers it knows
  // (<providers><add name="invariant name" type="assembly-qualified type"/></providers>) plus the
  // plug-in's own attributes, which subclasses declare.
  public class ProviderConfigurationSection : ConfigurationSection
  {
    [ConfigurationProperty("providers")]
    public ProviderConfigurationElementCollection Providers
    {
      get { return (ProviderConfigurationElementCollection)this["providers"]; }
    }
  }

  public class ProviderConfigurationElement : ConfigurationElement
  {
    [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
    public string Name { get { return (string)this["name"]; } }

    [ConfigurationProperty("type", IsRequired = true)]
    public string Type { get { return (string)this["type"]; } }
  }

  [ConfigurationCollection(typeof(ProviderConfigurationElement))]
  public class ProviderConfigurationElementCollection : ConfigurationElementCollection
  {
    protected override ConfigurationElement CreateNewElement() { return new ProviderConfigurationElement(); }
    protected override object GetElementKey(ConfigurationElement element) { return ((ProviderConfigurationElement)element).Name; }

    public new ProviderConfigurationElement this[string name] { get { return (ProviderConfigurationElement)BaseGet(name); } }
  }

  // Base of a plug-in's configuration singleton: reads its section from the program's configuration
  // (an empty section when the configuration has none) and makes the provider types it lists.
  public abstract class ProviderConfigurationBase
  {
    private readonly string sectionName;

    protected ProviderConfigurationBase(string sectionName)
    {
      this.sectionName = sectionName;
    }

    protected ConfigurationSection Section
    {
      get { return (ConfigurationManager.GetSection(sectionName) as ProviderConfigurationSection) ?? new ProviderConfigurationSection(); }
    }

    // A new instance of the type configured under the name.
    protected object FindAndInstaniate(string name, ProviderConfigurationElementCollection providers)
    {
      ProviderConfigurationElement element = providers[name];
      if (element == null)
        throw new EDApplicationException(string.Format("Provider '{0}' is not configured in section '{1}'.", name, sectionName));
      return Activator.CreateInstance(System.Type.GetType(element.Type, true), true);
    }
  }
}
