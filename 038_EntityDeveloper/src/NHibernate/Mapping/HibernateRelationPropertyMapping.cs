/*
 * Holds where one relation property gets its mapping. There is one default source, stored under an
 * empty key with no owner, and a collection of specific sources, each keyed by a property path and
 * tagged with an owner class. GetSource looks up the specific source for a key first and falls
 * back to the default; SetSource stores only specific sources. The ClearRefs overloads remove
 * specific sources by owner, by complex type or by property in the path. MovePropertyMapping
 * rewrites the paths in both this collection and the column mappings of the related properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.NHibernate.Mapping {

  [DataContract]
  public class HibernateRelationPropertyMapping : NotifiedPropertyObjectBase {
    [DataMember]
    private HibernateRelationProperty fProperty;
    [DataMember]
    private HibernateRelationPropertyMappingValue fSource;
    [DataMember]
    private HibernateRelationPropertyMappingValueCollection fSpecificSource;

    public HibernateRelationPropertyMapping(HibernateRelationProperty property) {
      fProperty = property;

      var key = new PropertyMappingKey(null);
      fSource = new HibernateRelationPropertyMappingValue(key, null, property);
      fSpecificSource = new HibernateRelationPropertyMappingValueCollection();
    }

    /// <summary>
    /// Returns specific sources only when the relation class is a complex type; for any other
    /// relation class the list is empty.
    /// </summary>
    public List<HibernateRelationPropertyMappingValue> GetSpecificSources(Class owner) {
      var result = new List<HibernateRelationPropertyMappingValue>();
      if (fProperty.RelationClass is ComplexType) {
        result.AddRange(fSpecificSource.Where(item => item.Owner == owner).ToList());
      }
      return result;
    }

    public void ClearPropertyRefs(Property property) {
      // Enumerates copies of the collections, so entries can be changed or removed from the
      // originals during the loop without breaking enumeration; the same pattern is used by the
      // ClearRefs overloads below.
      foreach (var specificSource in fSpecificSource.ToList()) {
        foreach (var mapping in specificSource.Mappings.ToList()) {
          if (mapping.PropertyRef == property) {
            mapping.PropertyRef = null;
          }
        }
      }
    }

    public void ClearRefs() {
      fSpecificSource.Clear();
    }

    public void ClearRefs(Class cls) {
      foreach (var specificSource in fSpecificSource.ToList().Where(item => item.Owner == cls)) {
        fSpecificSource.Remove(specificSource);
      }
    }

    public void ClearRefs(ComplexType type) {
      foreach (var specificSource in fSpecificSource.ToList().Where(item => PropertyMappingKey.PathContainsComplexTypeProperty(item.MappingKey.PropertyPath, type))) {
        fSpecificSource.Remove(specificSource);
      }
    }

    public void ClearRefs(object deleteProperty) {
      foreach (var specificSource in fSpecificSource.ToList().Where(item => PropertyMappingKey.PathContainsProperty(item.MappingKey.PropertyPath, deleteProperty))) {
        fSpecificSource.Remove(specificSource);
      }
    }

    public void MovePropertyMapping(Property parentProperty) {
      if (fProperty.ParentClass is Class) {
        var ownerClass = fProperty.ParentClass as Class;
        var key = new PropertyMappingKey(new object[] { parentProperty });
        HibernateRelationPropertyMappingObject relationSource;
        // A one-multiplicity property supplies its own source; otherwise the source is taken from
        // the opposite relation property's mapping.
        if (fProperty.Multiplicity == Multiplicity.One) {
          relationSource = fProperty.RelationPropertyMapping.Source;
        } else {
          relationSource = ((HibernateRelationProperty)fProperty.OppositeRelationProperty).RelationPropertyMapping.Source;
        }
        var newValue = new HibernateRelationPropertyMappingValue(key, ownerClass, fProperty, relationSource);
        fSpecificSource.Add(newValue);

        // Union removes duplicates, so a property that both classes share is processed once.
        foreach (var property in ownerClass.Properties.Union(fProperty.RelationClass.Properties)) {
          foreach (var specificSource in ((HibernateProperty)property).PropertyMapping.SpecificSource.ToList()) {
            var index = specificSource.MappingKey.PropertyPath.IndexOf(fProperty.OppositeRelationProperty);
            if (index >= 0) {
              ((HibernateProperty)property).PropertyMapping.SpecificSource.Add(new PropertyMappingValue(specificSource.MappingKey, specificSource.Owner, specificSource.Property, specificSource.Column));
              List<object> mappingKeyList = new List<object>(specificSource.MappingKey.PropertyPath);
              mappingKeyList[index] = fProperty;
              mappingKeyList.Insert(index > 0 ? index - 1 : 0, parentProperty);
              specificSource.MappingKey = new PropertyMappingKey(mappingKeyList);
            } else {
              // When the opposite property is not in the path, the property itself is searched for
              // and the path is rewritten the same way; the element at its index stays fProperty.
              index = specificSource.MappingKey.PropertyPath.IndexOf(fProperty);
              if (index >= 0) {
                ((HibernateProperty)property).PropertyMapping.SpecificSource.Add(new PropertyMappingValue(specificSource.MappingKey, specificSource.Owner, specificSource.Property, specificSource.Column));
                List<object> mappingKeyList = new List<object>(specificSource.MappingKey.PropertyPath);
                mappingKeyList[index] = fProperty;
                mappingKeyList.Insert(index > 0 ? index - 1 : 0, parentProperty);
                specificSource.MappingKey = new PropertyMappingKey(mappingKeyList);
              }
            }
          }
        }
      }
    }

    public HibernateRelationProperty RelationProperty {
      get { return fProperty; }
    }

    public HibernateRelationPropertyMappingObject Source {
      get {
        return fSource.Mapping;
      }
      set {
        fSource.Mapping = value;
      }
    }

    internal HibernateRelationPropertyMappingValue SourceValue {
      get {
        return fSource;
      }
    }

    public HibernateRelationPropertyMappingValueCollection SpecificSource {
      get { return fSpecificSource; }
    }

    /// <summary>
    /// A null or empty key gives the default source. A specific entry in the Reject state gives
    /// null, so that path has no mapping, and a key with no entry falls back to the default.
    /// </summary>
    public HibernateRelationPropertyMappingObject GetSource(PropertyMappingKey key) {
      if (key == null || key.PropertyPath.Count == 0) {
        return fSource.Mapping;
      }
      var value = fSpecificSource[key];
      if (value != null) {
        if (value.MappingState == ColumnMappingState.Reject) {
          return null;
        }
        return value.Mapping;
      }

      return this.fSource.Mapping;
    }

    /// <summary>
    /// A null or empty key is ignored, so the default source can only be changed through the Source
    /// property. An existing entry is replaced only when its mapping object differs from the new
    /// value.
    /// </summary>
    public void SetSource(PropertyMappingKey key, HibernateClass owner, HibernateRelationPropertyMappingObject value) {
      if (key == null || key.PropertyPath.Count == 0) {
        return;
      }
      HibernateRelationPropertyMappingValue mappingValue = fSpecificSource[key];
      if (mappingValue == null || mappingValue.Mapping != value) {
        if (mappingValue != null) {
          fSpecificSource.Remove(key);
        }
        mappingValue = new HibernateRelationPropertyMappingValue(key, owner, fProperty, value);
        fSpecificSource.Add(mappingValue);
      }
    }
  }
}
