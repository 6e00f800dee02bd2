/*
 * Converts a property's scale between text and integer, using -1 for "not set". Empty text becomes
 * -1, and negative values display as empty. Text entry is allowed only when every edited Property
 * permits scale edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class PropertyScaleConverter : Int32Converter
    {
        public PropertyScaleConverter() : base() { }

        /// <summary>
        /// Accepts a Property or a collection of only Property objects, and an empty collection
        /// passes. Any non-Property item fails at once, before the ScaleCanBeEdit checks run.
        /// </summary>
        private bool NeedConvert(object instance)
        {
            List<Property> properties = new List<Property>();

            if (instance is Property)
            {
                properties.Add((Property)instance);
            }
            else if (instance is System.Collections.IEnumerable)
            {
                foreach (object item in (System.Collections.IEnumerable)instance)
                {
                    if (item is Property)
                        properties.Add((Property)item);
                    else
                        return false;
                }
            }
            else
                return false;

            foreach (Property property in properties)
            {
                if (!property.ScaleCanBeEdit)
                    return false;
            }

            return true;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (context != null && NeedConvert(context.Instance));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Example: null or "" gives -1, while "4" goes to the base parser and gives 4.
            // Whitespace is not trimmed or caught here.
            if (value == null || value is string && ((string)value).Equals(string.Empty))
                return -1;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The value must be an int for this cast. Example: -1 displays as "", and 2 displays
            // as "2" through the base converter.
            if (destinationType == typeof(string) && value != null && ((int)value) < 0)
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
