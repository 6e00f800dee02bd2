using System.Runtime.Serialization;

namespace EntityDeveloper.Mapping
{
  // The column that one property (reached along MappingKey's path) has in one owning class.
  [DataContract(IsReference = true)]
  public class PropertyMappingValue : NotifiedPropertyObjectBase
  {
    [DataMember] private PropertyMappingKey mappingKey;
    [DataMember] private readonly Class owner;
    [DataMember] private readonly MapableProperty property;
    [DataMember] private MappableDbColumn column;

    public PropertyMappingValue(PropertyMappingKey mappingKey, Class owner, MapableProperty property, MappableDbColumn column)
    {
      this.mappingKey = mappingKey;
      this.owner = owner;
      this.property = property;
      this.column = column;
    }

    public PropertyMappingKey MappingKey
    {
      get { return mappingKey; }
      set { mappingKey = value; }
    }

    public Class Owner
    {
      get { return owner; }
    }

    public MapableProperty Property
    {
      get { return property; }
    }

    public MappableDbColumn Column
    {
      get { return column; }
      set
      {
        if (column != value)
        {
          SendPropertyChanging("Column");
          column = value;
          SendPropertyChanged("Column");
        }
      }
    }
  }
}
