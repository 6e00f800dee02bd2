/*
 * Base for mappings of one model property together with a list of parent properties. CreateMapping
 * turns it into a PropertyMapping holding the property and a copy of the parent list. The parent
 * list is not a data member, so it is not serialized and comes back empty after deserialization.
 */
namespace EntityDeveloper.Mapping
{
    using System.Runtime.Serialization;
    using System.Collections.ObjectModel;

    [DataContract]
    public abstract partial class ItemMapping : NotifiedPropertyObjectBase
    {
        [DataMember]
        private Property property;
        private Collection<Property> parentProperties;

        public ItemMapping(Property property)
        {
            this.property = property;
            parentProperties = new Devart.ObjectModel.ObservableCollection<Property>();
        }

        /// <summary>
        /// Deserialization does not run the constructor, so without this hook parentProperties
        /// would be null.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            parentProperties = new Devart.ObjectModel.ObservableCollection<Property>();
        }

        public Property Property
        {
            get { return property; }
            set
            {
                if(this.property != value)
                {
                    SendPropertyChanging("Property");
                    this.property = value;
                    SendPropertyChanged("Property");
                }
            }
        }

        public Collection<Property> ParentProperties
        {
            get { return parentProperties; }
        }

        /// <summary>
        /// Each subclass defines what object this mapping points at.
        /// </summary>
        internal abstract object Target { get; set; }

        internal virtual PropertyMapping CreateMapping()
        {
            PropertyMapping mapping = new PropertyMapping(property);
            // AddRange copies the current parents into the new mapping; later changes to
            // ParentProperties do not reach it.
            mapping.GetRelatedProperties().AddRange(parentProperties);
            return mapping;
        }
    }
}
