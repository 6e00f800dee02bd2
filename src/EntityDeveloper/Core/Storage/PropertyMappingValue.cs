using System.Collections.Generic;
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
    [DataMember] private ColumnMappingState mappingState;

    public PropertyMappingValue(PropertyMappingKey mappingKey, Class owner, MapableProperty property)
      : this(mappingKey, owner, property, null)
    {
    }

    public PropertyMappingValue(PropertyMappingKey mappingKey, Class owner, MapableProperty property, MappableDbColumn column)
    {
      this.mappingKey = mappingKey;
      this.owner = owner;
      this.property = property;
      this.column = column;
      if (column != null)
        column.Owner = this;
      mappingState = column != null ? ColumnMappingState.Custom : ColumnMappingState.Default;
    }

    // Custom: mapped to Column; Default: to the property's default column; None: not mapped.
    public ColumnMappingState MappingState
    {
      get { return mappingState; }
      set
      {
        if (mappingState != value)
        {
          SendPropertyChanging("MappingState");
          mappingState = value;
          SendPropertyChanged("MappingState");
        }
      }
    }

    // The mapped column as a list (empty when there is none), for walking the model tree.
    public List<MappableDbColumn> Columns
    {
      get { return column != null ? new List<MappableDbColumn> { column } : new List<MappableDbColumn>(); }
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
          if (column != null)
            column.Owner = this;
          SendPropertyChanged("Column");
        }
      }
    }
  }
}
