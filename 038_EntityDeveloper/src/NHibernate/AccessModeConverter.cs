/*
 * Limits the HibernateAccessMode editor to a fixed list: GetStandardValues returns Property,
 * Field, Nosetter and None, in that order, whatever descriptor context it is given.
 */
namespace EntityDeveloper.NHibernate
{
    using System.ComponentModel;

    internal class AccessModeConverter : EnumConverter
    {
        public AccessModeConverter() : base(typeof(HibernateAccessMode))
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            HibernateAccessMode[] modes = new HibernateAccessMode[] { HibernateAccessMode.Property, HibernateAccessMode.Field, HibernateAccessMode.Nosetter, HibernateAccessMode.None };
            return new StandardValuesCollection(modes);
        }
    }
}
