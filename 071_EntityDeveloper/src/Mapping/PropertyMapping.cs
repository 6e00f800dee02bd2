/*
 * Holds one property, a list of related properties and an optional relation property. The getters
 * return the live list, so callers such as ItemMapping.CreateMapping fill it directly.
 */
namespace EntityDeveloper.Mapping
{
    using EntityDeveloper;
    using System.Collections.Generic;

    internal class PropertyMapping
    {
        private EntityDeveloper.Property property;
        private List<EntityDeveloper.Property> parentProperties;
        /// <summary>
        /// Stays null until SetRelation is called.
        /// </summary>
        private EntityDeveloper.RelationProperty relationProperty;

        public PropertyMapping(EntityDeveloper.Property property)
        {
            this.property = property;
            this.parentProperties = new List<EntityDeveloper.Property>();
        }

        public EntityDeveloper.Property GetProperty()
        {
            return this.property;
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made by callers are kept in this object.
        /// </summary>
        public List<EntityDeveloper.Property> GetRelatedProperties()
        {
            return this.parentProperties;
        }

        public EntityDeveloper.RelationProperty GetRelation()
        {
            return this.relationProperty;
        }

        public void SetRelation(EntityDeveloper.RelationProperty value)
        {
            this.relationProperty = value;
        }
    }
}
