/*
 * Makes a yes/no primary-key field editable only when every edited Property allows primary-key
 * editing. It handles both a single Property and a collection of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class PrimaryKeyConverter : BooleanConverter
    {
        public PrimaryKeyConverter() : base() { }

        #region NeedConvert

        protected virtual bool CanConvert(Property property)
        {
            return property.PrimaryKeyCanBeEdit;
        }

        /// <summary>
        /// A collection passes only if each item is a Property whose key can be edited. An empty
        /// collection passes. Anything else fails, including a string (whose characters are not
        /// Property items) or null.
        /// </summary>
        private bool NeedConvert(object instance)
        {
            if (instance is Property)
            {
                return CanConvert((Property)instance);
            }
            else if (instance is System.Collections.IEnumerable)
            {
                foreach (object item in (System.Collections.IEnumerable)instance)
                {
                    if (!(item is Property) || !CanConvert((Property)item))
                        return false;
                }

                return true;
            }

            return false;
        }

        #endregion

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Returning false here stops text from being turned back into a value, so the field
            // cannot be set through this converter.
            return context != null && NeedConvert(context.Instance);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return NeedConvert(context.Instance);
        }
    }
}
