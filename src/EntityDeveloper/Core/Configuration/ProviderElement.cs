using System.Configuration;

namespace EntityDeveloper
{
  // One configured provider: its name (ORM name or ADO.NET invariant name), the type that serves it
  // and, for an ORM, the section that lists the database providers it supports.
  public class ProviderElement : ConfigurationElement
  {
    [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
    public string Name { get { return (string)this["name"]; } }

    [ConfigurationProperty("type")]
    public string Type { get { return (string)this["type"]; } }

    [ConfigurationProperty("section")]
    public string Section { get { return (string)this["section"]; } }
  }
}
