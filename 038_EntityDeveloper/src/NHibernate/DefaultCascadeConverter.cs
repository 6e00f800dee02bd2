/*
 * Limits the HibernateRelationCascade editor to exactly two offered values, None then SaveUpdate,
 * returned by GetStandardValues regardless of the descriptor context passed in.
 */
namespace EntityDeveloper.NHibernate
{
    using System.ComponentModel;

    internal class DefaultCascadeConverter : EnumConverter
    {
        public DefaultCascadeConverter() : base(typeof(HibernateRelationCascade))
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            HibernateRelationCascade[] cascades = new HibernateRelationCascade[] { HibernateRelationCascade.None, HibernateRelationCascade.SaveUpdate };
            return new StandardValuesCollection(cascades);
        }
    }
}
