using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Mapping;

namespace EntityDeveloper
{
  // Maps the columns of a method's result set to the properties of its result type; properties of
  // complex type properties are mapped one by one along their path.
  public class MethodResultTypeMapping : NotifiedPropertyObjectBase
  {
    private readonly Method method;
    private readonly List<MethodResultPropertyMapping> resultPropertyMappings = new List<MethodResultPropertyMapping>();

    public MethodResultTypeMapping(Method method)
    {
      this.method = method;
    }

    public Method Method
    {
      get { return method; }
    }

    public List<MethodResultPropertyMapping> ResultPropertyMappings
    {
      get { return resultPropertyMappings; }
    }

    public List<MethodResultPropertyMapping> GetResultPropertyMappings()
    {
      return resultPropertyMappings;
    }

    protected virtual MethodResultPropertyMapping CreateMethodResultPropertyMapping(Property property, PropertyMappingKey mappingKey)
    {
      return new MethodResultPropertyMapping(property, mappingKey);
    }

    // Rebuilds the list from the current result type, keeping the columns already chosen.
    public void RefreshMethodMapping()
    {
      // The list is copied before clearing, and the old mappings are then looked up by key. This
      // keeps columns chosen earlier across the rebuild.
      List<MethodResultPropertyMapping> old = new List<MethodResultPropertyMapping>(resultPropertyMappings);
      resultPropertyMappings.Clear();
      BaseClass type = method.ReturnType as BaseClass;
      // A method with no return type or a scalar one ends with an empty list.
      if (type == null)
        return;
      // A Class contributes AllProperties; any other BaseClass contributes only Properties.
      IEnumerable<Property> properties = type is Class ? ((Class)type).AllProperties : (IEnumerable<Property>)type.Properties;
      AddProperties(properties, new List<object>(), old);
    }

    private void AddProperties(IEnumerable<Property> properties, List<object> path, List<MethodResultPropertyMapping> old)
    {
      foreach (Property property in properties)
      {
        if (property.IsComplexType)
        {
          // Each complex level gets its own copy of the path, so sibling properties never share a
          // lengthened list.
          List<object> inner = new List<object>(path) { property };
          AddProperties(((ComplexType)property.Type).Properties, inner, old);
          continue;
        }
        // Example: City inside complex property Address gets path [Address] and property City.
        PropertyMappingKey key = new PropertyMappingKey(path, property);
        // Old mappings are found through Equals on the key, so PropertyMappingKey must compare
        // path and property by value.
        MethodResultPropertyMapping mapping = old.FirstOrDefault(m => m.MappingKey.Equals(key));
        resultPropertyMappings.Add(mapping ?? CreateMethodResultPropertyMapping(property, key));
      }
    }
  }
}
