/*
 * Limits the HibernateCollectionType editor to exactly two offered values, Set then Bag, returned
 * by GetStandardValues regardless of the descriptor context.
 */
namespace EntityDeveloper.NHibernate
{
    using System.ComponentModel;

    internal class CollectionTypeConverter : EnumConverter
    {
        public CollectionTypeConverter() : base(typeof(HibernateCollectionType))
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            HibernateCollectionType[] types = new HibernateCollectionType[] { HibernateCollectionType.Set, HibernateCollectionType.Bag };
            return new StandardValuesCollection(types);
        }
    }
}
