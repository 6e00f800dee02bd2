using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace EntityDeveloper
{
  // Shows an object's attribute list in the property grid as the attributes it holds.
  public class AttributesConverter : TypeConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      IEnumerable<AttributeValue> attributes = value as IEnumerable<AttributeValue>;
      // Other destination types and other values are left to the base converter.
      if (destinationType != typeof(string) || attributes == null)
        return base.ConvertTo(context, culture, value, destinationType);
      List<string> names = new List<string>();
      foreach (AttributeValue attribute in attributes)
        names.Add(attribute.ToString());
      // An empty list shows as "(None)" rather than a blank cell.
      return names.Count == 0 ? "(None)" : string.Join(", ", names);
    }
  }
}
