/*
 * Holds one property during deserialization: its owning class and name, an empty path list and a
 * new mapping column object. Callers fill the list and the column through the read-only
 * properties.
 */
namespace EntityDeveloper.Linq.Serialization
{
  using System.Collections.Generic;

  using EntityDeveloper.Linq;
  using EntityDeveloper.Mapping;

  public class LinqPropertyDeserializerSpecificMapping
  {
    public LinqPropertyDeserializerSpecificMapping(Class owner, string property)
    {
      this.owner = owner;
      this.property = property;

      this.propertyPath = new List<string>();
      this.column = new Mapping.LinqMappingColumnObject();
    }

    private string property;
    private List<string> propertyPath;
    private Class owner;
    private Mapping.LinqMappingColumnObject column;

    public Class Owner
    {
      get { return this.owner; }
    }
    public string Property
    {
      get { return this.property; }
    }
    /// <summary>
    /// The getter returns the live list, so callers append path segments to it directly.
    /// </summary>
    public List<string> PropertyPath
    {
      get { return this.propertyPath; }
    }
    public LinqMappingColumnObject Column
    {
      get { return this.column; }
    }
  }
}
