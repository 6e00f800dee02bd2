/*
 * Gates the yes/no fixed-length setting. Text conversion and the true/false list are offered only
 * when the edited object is a Property or a collection of only Property objects, and all of them
 * allow fixed-length edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class PropertyFixedLengthConverter : BooleanConverter
    {
        public PropertyFixedLengthConverter() : base() { }

        /// <summary>
        /// Null or a non-collection object fails, while an empty collection passes because no item
        /// blocks it. Example: two properties where the second has FixedLengthCanBeEdit false give
        /// false.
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
                if (!property.FixedLengthCanBeEdit)
                    return false;
            }

            return true;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (context != null && NeedConvert(context.Instance));
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return NeedConvert(context.Instance);
        }
    }
}
