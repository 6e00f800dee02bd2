/*
 * Limits a yes/no converter to single Property objects that are not complex types. Text conversion
 * and the true/false list are offered only for such a property.
 */
using System;
using System.ComponentModel;

namespace EntityDeveloper
{
    class NullableConverter : BooleanConverter
    {
        public NullableConverter() : base() { }

        protected virtual bool NeedConvert(Property property)
        {
            if (property != null && !property.IsComplexType)
                return true;

            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // A null context turns conversion off. So does an instance that is not a Property,
            // such as a collection.
            return (context != null && NeedConvert(context.Instance as Property));
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return NeedConvert(context.Instance as Property);
        }
    }
}
