using System.ComponentModel;
using System.Runtime.Serialization;
using EntityDeveloper.Mapping;

namespace EntityDeveloper
{
  // A property mapped to a storage column; a complex type property is mapped column by column for
  // each class that uses it.
  [DataContract(IsReference = true)]
  public abstract class MapableProperty : Property
  {
    [DataMember] private PropertyMappingBase propertyMapping;

    protected abstract PropertyMappingBase CreatePropertyMapping();

    [Browsable(false)]
    public PropertyMappingBase PropertyMapping
    {
      get
      {
        if (propertyMapping == null)
          propertyMapping = CreatePropertyMapping();
        return propertyMapping;
      }
    }
  }
}
