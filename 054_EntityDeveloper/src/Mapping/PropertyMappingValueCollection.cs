/*
 * Holds mapping entries in an observable list and adds lookup and removal by key, both matching
 * the first entry whose key equals the one given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Devart.ObjectModel;

namespace EntityDeveloper.Mapping
{
    [CollectionDataContract]
    public class PropertyMappingValueCollection : ObservableCollection<PropertyMappingValue>
    {
        public PropertyMappingValueCollection() {}

        public PropertyMappingValueCollection(List<PropertyMappingValue> list) : base(list) {}

        public PropertyMappingValue this[PropertyMappingKey key]
        {
            get => this.FirstOrDefault(map => map.MappingKey.Equals(key)); 
        }

        public bool Remove(PropertyMappingKey key)
        {
            // A key with no entry counts as removed and returns true.
            PropertyMappingValue source = this[key];
            return source == null || ((System.Collections.ObjectModel.Collection<PropertyMappingValue>)this).Remove(source);
        }
    }
}
