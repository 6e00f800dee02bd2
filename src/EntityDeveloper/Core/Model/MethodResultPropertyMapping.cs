using EntityDeveloper.Mapping;

namespace EntityDeveloper
{
  public class MethodResultPropertyMapping : NotifiedPropertyObjectBase
  {
    private readonly Property property;
    private readonly PropertyMappingKey mappingKey;
    private string column;

    public MethodResultPropertyMapping(Property property, PropertyMappingKey mappingKey)
    {
      this.property = property;
      this.mappingKey = mappingKey;
    }

    public Property Property
    {
      get { return property; }
    }

    public PropertyMappingKey MappingKey
    {
      get { return mappingKey; }
    }

    // The result column; empty means the default column of the property.
    public string Column
    {
      get { return string.IsNullOrEmpty(column) ? GetDefaultColumnName() : column; }
      set { column = value == GetDefaultColumnName() ? null : value; }
    }

    // The column set by hand; null when the property takes its default column.
    public string GetCustomPropertyMapping()
    {
      return column;
    }

    public void SetCustomPropertyMapping(string columnName)
    {
      Column = columnName;
    }

    protected virtual string GetDefaultColumnName()
    {
      return property.Name;
    }
  }
}
