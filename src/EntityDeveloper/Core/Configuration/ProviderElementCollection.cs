using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace EntityDeveloper
{
  // A list of providers (<add name=".." type=".."/>) in the order the configuration gives them.
  [ConfigurationCollection(typeof(ProviderElement))]
  public class ProviderElementCollection : ConfigurationElementCollection
  {
    protected override ConfigurationElement CreateNewElement() { return new ProviderElement(); }
    protected override object GetElementKey(ConfigurationElement element) { return ((ProviderElement)element).Name; }

    public new ProviderElement this[string name] { get { return (ProviderElement)BaseGet(name); } }

    public List<string> Names { get { return this.Cast<ProviderElement>().Select(e => e.Name).ToList(); } }
  }
}
