using System;
using System.ComponentModel;
using System.Globalization;

namespace EntityDeveloper
{
  // The integral types an enum may be based on, offered by name without "System.".
  public class EnumUnderlyingTypeConverter : TypeConverter
  {
    /// <summary>
    /// This order is the order offered in the drop-down list.
    /// </summary>
    public static readonly Type[] Values = { typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong) };

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
    /// <summary>
    /// Exclusive: the grid offers only these types and no free text.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) { return new StandardValuesCollection(Values); }
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) { return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType); }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string name = value as string;
      if (name == null)
        return base.ConvertFrom(context, culture, value);
      foreach (Type type in Values)
        if (string.Equals(type.Name, name.Trim(), StringComparison.OrdinalIgnoreCase) || type.FullName == name.Trim())
          return type;
      throw new FormatException(name);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is Type)
        return ((Type)value).Name;
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
