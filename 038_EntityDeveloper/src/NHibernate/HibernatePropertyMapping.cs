/*
 * Property mapping for a Hibernate property. CreateSource gives every new mapping source a fresh
 * HibernateColumn.
 */
namespace EntityDeveloper.NHibernate
{
    using EntityDeveloper.Mapping;
    using System.Runtime.Serialization;

    [DataContract]
    public class HibernatePropertyMapping : PropertyMappingBase
    {
        public HibernatePropertyMapping(HibernateProperty property) : base(property)
        {
        }

        public override MappableDbColumn CreateSource()
        {
            return new HibernateColumn();
        }
    }
}
