/*
 * Keeps, for one mapped property, a default column plus a collection of column overrides, each
 * keyed by a path of properties and tagged with an owning class. GetSource and GetSourceForEdit
 * look up a key and fall back to the default, while SetSource records overrides. When the
 * property's type is a complex type, the operations do not act on this object's own overrides.
 * Instead, the ClearRefs overloads, ReplacePropertyMapping, GetSpecificSources and the copy
 * methods recurse into the mappings of the type's sub-properties and act on their collections.
 * This keeps paths through nested properties in step as properties, types and classes change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EntityDeveloper.Mapping
{
    [DataContract]
    public abstract class PropertyMappingBase : NotifiedPropertyObjectBase
    {
        /// <summary>
        /// The property whose columns this object maps; its IsComplexType flag decides whether each
        /// operation works on the local overrides or recurses into sub-properties.
        /// </summary>
        [DataMember]
        private MapableProperty property = null;
        /// <summary>
        /// Default mapping with an empty key and no owner; GetSource returns its column whenever no
        /// override applies, and ClearRefs(Class, object) can overwrite it.
        /// </summary>
        [DataMember]
        private PropertyMappingValue source = null;
        /// <summary>
        /// Overrides keyed by property path and owner; lookups go through the collection's key
        /// indexer, which returns the first entry with an equal path.
        /// </summary>
        [DataMember]
        private PropertyMappingValueCollection specificSource = null;

        /// <summary>
        /// Supplies the default column; it is called from the base constructor before a derived
        /// constructor body has run, so overrides cannot rely on fields set there.
        /// </summary>
        public abstract MappableDbColumn CreateSource();

        public PropertyMappingBase(MapableProperty property)
        {
            this.property = property;

            MappableDbColumn newSource = CreateSource();
            // Passing null yields an empty path, the key that marks the default entry.
            PropertyMappingKey key = new PropertyMappingKey(null);

            this.source = new PropertyMappingValue(key, null, property, newSource);
            this.specificSource = new PropertyMappingValueCollection();
        }

        /// <summary>
        /// Resolves the owner from the property's parent class and asks the property's mapping for
        /// that owner's overrides; ParentClass must be a Class or the cast throws. Complex-parent
        /// properties get an empty list.
        /// </summary>
        public List<PropertyMappingValue> GetSpecificSources() 
        {
            if (!property.IsComplexParent)
                return property.PropertyMapping.GetSpecificSources((Class)property.ParentClass);
            else
                return new List<PropertyMappingValue>();
        }
        
        public List<PropertyMappingValue> GetSpecificSources(Class owner)
        {
            List<PropertyMappingValue> specSources = new List<PropertyMappingValue>();

            if (!property.IsComplexType)
            {
                specSources.AddRange(
                        specificSource.Where(map => map.Owner == owner).ToList()
                    );
            }
            else
            {
                // Gathers the sub-properties' overrides for the owner, keeping those with an empty
                // path or whose path starts with this property. For example, with Home and Work
                // both of an Address type, Home sees a Street override keyed [Home] but not one
                // keyed [Work].
                foreach (MapableProperty subProperty in ((ComplexType)property.Type).Properties)
                {
                    specSources.AddRange(subProperty.PropertyMapping.GetSpecificSources(owner).Where(m => m.MappingKey.PropertyPath.Count == 0 || m.MappingKey.PropertyPath[0] == property));
                }
            }

            return specSources;
        }

        /// <summary>
        /// A simple property just loses all its overrides; a complex one hands the property itself
        /// to ClearRefs, so the sub-properties drop entries whose path passes through it.
        /// </summary>
        public void ClearRefs()
        {
            if (property.IsComplexType)
                ClearRefs(property);
            else
                specificSource.Clear();
        }

        public void ClearRefs(Class cls)
        {
            if (!property.IsComplexType)
            {
                // The matches are copied to a list first so entries can be removed without
                // altering the collection being enumerated.
                List<PropertyMappingValue> removedValues = specificSource.Where(map => map.Owner == cls).ToList();
                foreach (PropertyMappingValue removedValue in removedValues)
                {
                    specificSource.Remove(removedValue);
                }
            }
            else
            {
                foreach (MapableProperty mapableProperty in ((ComplexType)property.Type).Properties)
                {
                    mapableProperty.PropertyMapping.ClearRefs(cls);
                }
            }
        }

        public void ClearRefs(ComplexType type)
        {
            if (!property.IsComplexType)
            {
                // Matches any path element that is a Property of the given complex type, so every
                // override routed through any property of that type is removed.
                List<PropertyMappingValue> removedValues = specificSource.Where(map => PropertyMappingKey.PathContainsComplexTypeProperty(map.MappingKey.PropertyPath, type)).ToList();
                foreach (PropertyMappingValue removedValue in removedValues)
                {
                    specificSource.Remove(removedValue);
                }
            }
            else
            {
                foreach (MapableProperty mapableProperty in ((ComplexType)property.Type).Properties)
                {
                    mapableProperty.PropertyMapping.ClearRefs(type);
                }
            }
        }

        public void ClearRefs(object deleteProperty)
        {
            if (!property.IsComplexType)
            {
                // Elements are compared by reference, so only paths holding this exact object are
                // dropped.
                List<PropertyMappingValue> removedValues = specificSource.Where(map => PropertyMappingKey.PathContainsProperty(map.MappingKey.PropertyPath, deleteProperty)).ToList();
                foreach (PropertyMappingValue removedValue in removedValues)
                {
                    specificSource.Remove(removedValue);
                }
            }
            else
            {
                foreach (MapableProperty mapableProperty in ((ComplexType)property.Type).Properties)
                {
                    mapableProperty.PropertyMapping.ClearRefs(deleteProperty);
                }
            }
        }

        /// <summary>
        /// Takes one complex-type property out of the paths of the owner's overrides, shortening
        /// each path that contains it.
        /// </summary>
        public void ClearRefs(Class owner, object removedComplexTypeProperty)
        {
            if (!property.IsComplexType)
            {
                List<PropertyMappingValue> removedValues = specificSource.Where(map => map.Owner == owner).ToList();
                foreach (PropertyMappingValue removedValue in removedValues)
                {
                    // Only the first occurrence is taken out; keys are read-only, so a shortened
                    // copy becomes the new key.
                    int index = removedValue.MappingKey.PropertyPath.IndexOf(removedComplexTypeProperty);
                    if (index >= 0)
                    {
                        List<object> path = new List<object>(removedValue.MappingKey.PropertyPath);
                        path.RemoveAt(index);
                        // An emptied path means the override now applies to the property directly,
                        // so its column replaces the default column and the entry goes. For
                        // example, path [Home] with Home removed promotes its column, while [Home,
                        // Work] becomes [Work].
                        if (path.Count == 0)
                        {
                            specificSource.Remove(removedValue);
                            this.source.Column = removedValue.Column;
                        }
                        else
                            removedValue.MappingKey = new PropertyMappingKey(path);
                    }
                }
            }
            else
            {
                foreach (MapableProperty mapableProperty in ((ComplexType)property.Type).Properties)
                {
                    mapableProperty.PropertyMapping.ClearRefs(owner, removedComplexTypeProperty);
                }
            }
        }

        /// <summary>
        /// Swaps old for new_ at its first position in each override path, keeping owner and
        /// column; only each entry's key changes, not the collection's members, so it is enumerated
        /// directly.
        /// </summary>
        public void ReplacePropertyMapping(object old, object new_)
        {
            if (!property.IsComplexType)
            {
                foreach (PropertyMappingValue removedValue in  specificSource)
                {
                    int index = removedValue.MappingKey.PropertyPath.IndexOf(old);
                    if (index >= 0)
                    {
                        List<object> path = new List<object>(removedValue.MappingKey.PropertyPath);
                        path[index] = new_;
                        removedValue.MappingKey = new PropertyMappingKey(path);
                    }
                }
            }
            else
            {
                foreach (MapableProperty mapableProperty in ((ComplexType)property.Type).Properties)
                {
                    mapableProperty.PropertyMapping.ReplacePropertyMapping(old, new_);
                }
            }
        }

        /// <summary>
        /// Builds overrides on this mapping from sourceProperty as reached through parentProperty.
        /// A simple source whose parent is a Class contributes its default column as an override
        /// keyed [parentProperty] and owned by that class. Each of its overrides is also copied
        /// with parentProperty appended, so [Home] becomes [Home, parentProperty].
        /// </summary>
        public void CopyPropertyMapping(MapableProperty sourceProperty, MapableProperty parentProperty)
        {
            if (!sourceProperty.IsComplexType)
            {
                if (sourceProperty.ParentClass is Class entity)
                {
                    PropertyMappingKey key = new PropertyMappingKey(new object[] { parentProperty });
                    PropertyMappingValue newMap = new PropertyMappingValue(key, entity, property, sourceProperty.PropertyMapping.Source);
                    specificSource.Add(newMap);
                }

                foreach (PropertyMappingValue map in sourceProperty.PropertyMapping.specificSource)
                {
                    List<object> path = new List<object>(map.MappingKey.PropertyPath);
                    path.Add(parentProperty);
                    PropertyMappingKey key = new PropertyMappingKey(path);
                    specificSource.Add(new PropertyMappingValue(key, map.Owner, property, map.Column));
                }
            }
            else
            {
                // A complex source adds nothing here; the sub-properties' existing overrides are
                // rekeyed in place instead.
                foreach (MapableProperty subProperty in ((ComplexType)sourceProperty.Type).Properties)
                {
                    subProperty.PropertyMapping.CopyPropertyMappingComplexProperty(sourceProperty, property, parentProperty);
                }
            }
        }

        /// <summary>
        /// Rewrites, in the mapping reached through property.PropertyMapping, each path containing
        /// sourceComplexProperty: that element becomes destComplexProperty, with parentProperty
        /// inserted before it, so [X, S] turns into [X, P, D]. Complex sub-properties recurse until
        /// the leaves are reached.
        /// </summary>
        private void CopyPropertyMappingComplexProperty(MapableProperty sourceComplexProperty, MapableProperty destComplexProperty, MapableProperty parentProperty)
        {
            if (!property.IsComplexType)
            {
                foreach (PropertyMappingValue map in property.PropertyMapping.specificSource)
                {
                    var index = map.MappingKey.PropertyPath.IndexOf(sourceComplexProperty);
                    if (index != -1)
                    {
                        List<object> path = new List<object>(map.MappingKey.PropertyPath);
                        path[index] = destComplexProperty;
                        path.Insert(index, parentProperty);
                        map.MappingKey = new PropertyMappingKey(path);
                    }
                }
            }
            else
            {
                foreach (MapableProperty subProperty in ((ComplexType)property.Type).Properties)
                {
                    subProperty.PropertyMapping.CopyPropertyMappingComplexProperty(sourceComplexProperty, destComplexProperty, parentProperty);
                }
            }
        }

        public Property Property { get => this.property; }

        /// <summary>
        /// Gets or sets the default column, used for empty keys and whenever no override applies.
        /// </summary>
        public MappableDbColumn Source
        {
            get => source.Column;
            set => source.Column = value;
        }

        //Intended for internal use.
        internal PropertyMappingValue SourceValue
        {
            get => source;
        }

        /// <summary>
        /// Returns the live collection rather than a copy, so changes made through it affect
        /// lookups directly.
        /// </summary>
        public PropertyMappingValueCollection SpecificSource
        {
            get => specificSource;
        }

        /// <summary>
        /// Resolves the column for a path. An override in Custom state gives its own column and one
        /// in None state gives null. A missing override, or any other state, falls back to the
        /// default.
        /// </summary>
        public MappableDbColumn GetSource(PropertyMappingKey key) 
        {
            if (key == null || key.PropertyPath.Count == 0) return this.source.Column;
            
            PropertyMappingValue map = specificSource[key];

            if (map != null)
            {
                switch (map.MappingState)
                {
                case ColumnMappingState.Custom:
                    return map.Column;
                case ColumnMappingState.None:
                    return null;
                }
            }

            return this.source.Column;
        }

        /// <summary>
        /// Like GetSource, but a missing or non-Custom override yields a Clone of the default
        /// column rather than the default object itself, and a None override does not yield null.
        /// </summary>
        public MappableDbColumn GetSourceForEdit(PropertyMappingKey key)
        {
            if (key == null || key.PropertyPath.Count == 0) return this.source.Column;

            PropertyMappingValue map = specificSource[key];

            if (map != null)
            {
                ColumnMappingState state = map.MappingState;

                if (state == ColumnMappingState.Custom) return map.Column;
            }

            return (MappableDbColumn)this.source.Column.Clone();
        }

        /// <summary>
        /// Records an override for a non-empty key; null or empty keys are ignored because they
        /// address the default, which is set through Source. An existing entry is replaced only
        /// when its column differs from value, so setting the same column twice leaves the
        /// collection untouched.
        /// </summary>
        public void SetSource(PropertyMappingKey key, Class owner, MapableProperty property, MappableDbColumn value)
        {
            if (key == null || key.PropertyPath.Count == 0) { return; }

            PropertyMappingValue map = specificSource[key];
            
            if (map == null || map.Column != value)
            {
                // Removing by key before adding replaces the key's existing entry rather than
                // adding a second one.
                if (map != null) specificSource.Remove(key);

                map = new PropertyMappingValue(key, owner, property, value);
                specificSource.Add(map);
            }
        }        
    }
}
