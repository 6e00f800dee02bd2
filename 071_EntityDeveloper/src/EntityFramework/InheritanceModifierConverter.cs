/*
 * Display-only converter for ClassInheritanceModifier. It refuses conversion from any source type
 * and gives fixed labels to the three known values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace EntityDeveloper.EntityFramework
{
    class InheritanceModifierConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Returning false for every source type means the value can never be typed in as text.
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The value must be a boxed ClassInheritanceModifier, or the unboxing cast throws.
            // Values other than the three cases fall through to the base converter.
            switch ((ClassInheritanceModifier)value)
            {
                case ClassInheritanceModifier.None:
                    return "(None)";
                case ClassInheritanceModifier.Abstract:
                    return "Abstract";
                case ClassInheritanceModifier.Sealed:
                    return "Sealed";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
