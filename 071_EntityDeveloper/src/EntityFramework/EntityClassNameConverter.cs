/*
 * Shows an entity class reference by its name and shows null as "(None)". Any other value goes to
 * the default TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace EntityDeveloper.EntityFramework
{
    class EntityClassNameConverter : TypeConverter
    {
        public EntityClassNameConverter()
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Null is checked first so that an unset class reads "(None)", the same label as the
            // empty choice in the base class selector.
            if (value == null)
                return "(None)";

            if (value is EntityClass)
                return (value as EntityClass).Name;

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
