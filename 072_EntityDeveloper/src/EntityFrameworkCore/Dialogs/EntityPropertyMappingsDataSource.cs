/*
 * Resolves the database column for a property mapping whose path starts at an entity property and
 * ends at a relation property, unless the property is a complex type. It looks up the mapping by
 * the full key first, then by a key holding only the final relation property. Any other case, or a
 * miss on both lookups, falls back to the base lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Mapping;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs {
  internal class EntityPropertyMappingsDataSource : PropertyMappingsDataSource {
    public EntityPropertyMappingsDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
      : base(owner, mappedClass, prop, key) { 
    }

    public override MappableDbColumn GetSource() {
      // EFC specific, for entity-level mappings
      if (!prop.IsComplexType &&
        propertyKeyMapping.PropertyPath.Count > 0 && propertyKeyMapping.PropertyPath[0] is EntityProperty && propertyKeyMapping.PropertyPath.Last() is EntityRelationProperty) {
        // Get property
        if (MapableProperty == null)
          return null;
        // Try get from original source
        PropertyMappingValue pmv = MapableProperty.PropertyMapping.SpecificSource[propertyKeyMapping];
        if (pmv != null)
          return pmv.Column;
        // Try get from model source
        PropertyMappingKey pmk = new PropertyMappingKey(new List<Object>() { propertyKeyMapping.PropertyPath.Last() });
        pmv = MapableProperty.PropertyMapping.SpecificSource[pmk];
        if (pmv != null)
          return pmv.Column;
      }
      // Default
      return base.GetSource();
    }
  }
}
