using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace EntityDeveloper
{
  // The editor frames bind check boxes' CheckState to bool properties (formatting enabled), which
  // Windows Forms converts as Checked/Unchecked; Mono's Binding converts only through the types'
  // converters, so the program gives bool this converter (EdAppShell).
  public class BooleanCheckStateConverter : BooleanConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(CheckState) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(CheckState) && value is bool)
        return (bool)value ? CheckState.Checked : CheckState.Unchecked;
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(CheckState) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is CheckState)
        return (CheckState)value == CheckState.Checked;
      return base.ConvertFrom(context, culture, value);
    }
  }
}
