/*
 * Allows default-value text editing only when the edited object is a Property or a collection made
 * solely of Property objects. Every one of them must also allow its default value to be edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class PropertyDefaultValueConverter : StringConverter
    {
        public PropertyDefaultValueConverter() : base() { }

        /// <summary>
        /// Type checking covers the whole input before any editability check. A collection holding
        /// one non-Property item therefore fails even if the rest are editable. An empty collection
        /// passes because nothing blocks it.
        /// </summary>
        protected virtual bool NeedConvert(object instance)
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
                if (!property.DefaultValueCanBeEdit)
                    return false;
            }

            return true;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (context != null && NeedConvert(context.Instance));
        }
    }
}
