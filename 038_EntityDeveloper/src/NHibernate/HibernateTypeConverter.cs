/*
 * Limits the HibernateType editor to the values in SupportedTypes. GetStandardValues returns that
 * list whatever the descriptor context.
 */
namespace EntityDeveloper.NHibernate
{
    using System;
    using System.ComponentModel;

    internal class HibernateTypeConverter : EnumConverter
    {
        /// <summary>
        /// readonly fixes only the array reference. Each call hands this same array to a new
        /// collection, so changing an element would change the offered list.
        /// </summary>
        public static readonly HibernateType[] SupportedTypes = new HibernateType[] { HibernateType.Boolean, HibernateType.Byte, HibernateType.Char, HibernateType.Int16, HibernateType.Int32, HibernateType.String, HibernateType.TrueFalse, HibernateType.YesNo };

        public HibernateTypeConverter() : base(typeof(HibernateType))
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(SupportedTypes);
        }
    }
}
