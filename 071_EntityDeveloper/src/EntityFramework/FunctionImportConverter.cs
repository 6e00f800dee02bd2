/*
 * Expandable converter that turns on conversion from other types, standard values and
 * sub-properties only when the selected object, or every object in a multi-selection, is a
 * function import. Conversion to string is always allowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace EntityDeveloper.EntityFramework
{
    class FunctionImportConverter : ExpandableObjectConverter
    {
        public FunctionImportConverter()
        {
        }

        protected bool IsFunctionImport(EntityMethod entity)
        {
            return entity.MethodKind == EntityMethodKind.FunctionImport;
        }

        /// <summary>
        /// Accepts one EntityMethod or an enumerable of objects. For example, a selection of a
        /// FunctionImport and a ModelDefinedFunction returns false at the second item. An empty
        /// enumerable returns true because nothing is rejected, and any other value returns false.
        /// </summary>
        bool Supported(object value)
        {
            if (value is EntityMethod)
            {
                return IsFunctionImport(value as EntityMethod);
            }
            if (value is System.Collections.IEnumerable)
            {
                foreach (object child in value as System.Collections.IEnumerable)
                {
                    if (!(child is EntityMethod && IsFunctionImport(child as EntityMethod)))
                        return false;
                }
                return true;
            }
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return context != null && Supported(context.Instance);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // String conversion does not depend on Supported, so the value always has a text form.
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return context != null && Supported(context.Instance);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return context != null && Supported(context.Instance);
        }
    }
}
