using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace EntityDeveloper.EntityFrameworkCore
{
  // Shows a class's discriminator (a column) in the property grid by its column text and lets its facets be edited.
  internal class DiscriminatorTypeConverter : ExpandableObjectConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
        return value == null ? string.Empty : value.ToString();
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }

  // The discriminator value is plain text; an empty text means no value.
  internal class DiscriminatorValueConverter : StringConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text != null && text.Length == 0)
        return null;
      return base.ConvertFrom(context, culture, value);
    }
  }

  // Shows the trigger list of a class as "(None)" or "(Collection)"; the list is edited in TriggerCollectionEditor.
  internal class TriggersTypeConverter : TypeConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        ICollection collection = value as ICollection;
        return collection == null || collection.Count == 0 ? "(None)" : "(Collection)";
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
