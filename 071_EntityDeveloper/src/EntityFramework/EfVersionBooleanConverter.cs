/*
 * Boolean converter for a context model property: it allows conversion from other types and offers
 * its standard values only when the model targets an Entity Framework version other than Version1.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace EntityDeveloper.EntityFramework
{
    class EfVersionBooleanConverter : BooleanConverter
    {
        public EfVersionBooleanConverter()
        {
        }

        bool Supported(EntityContextModel model)
        {
            // A null model, as when the instance is not an EntityContextModel, counts as
            // unsupported.
            if (model != null && model.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1)
                return true;
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return context != null && Supported(context.Instance as EntityContextModel);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return Supported(context.Instance as EntityContextModel);
        }
    }
}
