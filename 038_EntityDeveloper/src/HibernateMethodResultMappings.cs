using System.Windows.Forms;

using EntityDeveloper.Mapping;
using EntityDeveloper.NHibernate;

namespace EntityDeveloper {
    /// <summary>
    /// Represents method result type mapping for NHibernate.
    /// </summary>
    public class HibernateMethodResultTypeMapping : MethodResultTypeMapping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HibernateMethodResultTypeMapping"/> class.
        /// </summary>
        /// <param name="method">The method.</param>
        public HibernateMethodResultTypeMapping(Method method)
            : base(method)
        {
        }

        /// <summary>
        /// Creates the method result property mapping.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="mappingKey">The mapping key.</param>
        /// <returns></returns>
        protected override MethodResultPropertyMapping CreateMethodResultPropertyMapping(Property property, PropertyMappingKey mappingKey)
        {
            // Lets the base mapping build NHibernate-specific property mappings, so their default
            // column names follow HibernateColumn's rules.
            return new HibernateMethodResultPropertyMapping(property, mappingKey);
        }
    }

    /// <summary>
    /// Represents method result property mapping for NHibernate.
    /// </summary>
    public class HibernateMethodResultPropertyMapping : MethodResultPropertyMapping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HibernateMethodResultPropertyMapping"/> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="mappingKey">The mapping key.</param>
        public HibernateMethodResultPropertyMapping(Property property, PropertyMappingKey mappingKey)
            : base(property, mappingKey)
        {
        }

        /// <summary>
        /// Gets the default column name of this instance.
        /// </summary>
        protected override string GetDefaultColumnName()
        {
            // Uses the column's prefix-free used name, either the explicit name or the generated
            // default; Property must be a HibernateProperty.
            return ((HibernateProperty)Property).Column.GetUsedName();
        }
    }
}
