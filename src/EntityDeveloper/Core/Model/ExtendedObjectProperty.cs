using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper
{
  // A user-defined property that the model adds to one kind of its objects; keeps the value of each object.
  public class ExtendedObjectProperty
  {
    private readonly Dictionary<object, object> values = new Dictionary<object, object>();

    public ExtendedObjectProperty(string name, Type propertyType)
    {
      Name = name;
      PropertyType = propertyType;
      if (propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null)
        DefaultValue = Activator.CreateInstance(propertyType);
    }

    public string Name { get; set; }
    public Type PropertyType { get; set; }
    public object DefaultValue { get; set; }

    // The values set so far, one per object that has one.
    public IList Storage
    {
      get { return values.Values.ToList(); }
    }

    public object GetValue(object obj)
    {
      object value;
      return values.TryGetValue(obj, out value) ? value : DefaultValue;
    }

    public void SetValue(object obj, object value)
    {
      if (value == null || Equals(value, DefaultValue))
        values.Remove(obj);
      else
        values[obj] = value;
    }
  }
}
