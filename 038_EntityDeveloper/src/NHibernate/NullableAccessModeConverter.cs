/*
 * Nullable variant of the access mode editor. It offers null ahead of Property, Field, Nosetter
 * and None. GetDefaultDescription returns the model's DefaultAccess, the value that stands behind
 * the null choice.
 */
namespace EntityDeveloper.NHibernate
{
    using System.ComponentModel;

    internal class NullableAccessModeConverter : DefaultableEnumConverter
    {
        public NullableAccessModeConverter() : base(typeof(HibernateAccessMode))
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Null comes first so the default entry heads the list.
            HibernateAccessMode?[] values = new HibernateAccessMode?[] { null, new HibernateAccessMode?(HibernateAccessMode.Property), new HibernateAccessMode?(HibernateAccessMode.Field), new HibernateAccessMode?(HibernateAccessMode.Nosetter), new HibernateAccessMode?(HibernateAccessMode.None) };
            return new StandardValuesCollection(values);
        }

        protected override object GetDefaultDescription(HibernateContextModel model)
        {
            return model.DefaultAccess;
        }
    }
}
