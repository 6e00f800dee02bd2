/*
 * Stores per-key overrides of a relation property's mapping: table, schema, property-ref,
 * constrained and separate-foreign-key settings. HibernateRelationPropertyMappingObject carries
 * those values and raises change notifications. HibernateRelationPropertyMappingValue ties one
 * PropertyMappingKey, owner class and relation property to a list of such objects, of which only
 * the first is used, and falls back to defaults from the relation property and its association
 * when the list is empty. The collection finds values by key, and all three types are marked for
 * data-contract serialization.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EntityDeveloper.Mapping;

#endregion

// ReSharper disable CheckNamespace
namespace EntityDeveloper.NHibernate {
// ReSharper restore CheckNamespace

  #region HibernateRelationPropertyMappingObject : NotifiedPropertyObjectBase, ICloneable
  [DataContract]
  public class HibernateRelationPropertyMappingObject : NotifiedPropertyObjectBase, ICloneable {

    #region Fields
    [DataMember]
    private string table;
    [DataMember]
    private string schema = null;
    [DataMember]
    private HibernateProperty propertyRef;
    [DataMember]
    private bool constrained = false;
    [DataMember]
    private bool separateFK = false;

    #endregion
    public HibernateRelationPropertyMappingObject() {
    }

    #region Properties
    public HibernateProperty PropertyRef {
      get { return this.propertyRef; }

      set {
        // Setters raise PropertyChanging and PropertyChanged only when the value actually changes;
        // PropertyRef compares by reference, the strings by value.
        if (!ReferenceEquals(value, this.propertyRef)) {
          SendPropertyChanging("PropertyRef");
          this.propertyRef = value;
          SendPropertyChanged("PropertyRef");
        }
      }
    }

    public bool Constrained {
      get { return this.constrained; }

      set {
        if (value != constrained) {
          SendPropertyChanging("Constrained");
          this.constrained = value;
          SendPropertyChanged("Constrained");
        }
      }
    }

    public bool SeparateFK {
      get { return this.separateFK; }

      set {
        if (value != separateFK) {
          SendPropertyChanging("SeparateFK");
          this.separateFK = value;
          SendPropertyChanged("SeparateFK");
        }
      }
    }

    public string Table {
      get { return table; }

      set {
        if (value != this.table) {
          SendPropertyChanging("Table");
          this.table = value;
          SendPropertyChanged("Table");
        }
      }
    }


    public string Schema {
      get { return schema; }

      set {
        if (value != this.schema) {
          SendPropertyChanging("Schema");
          this.schema = value;
          SendPropertyChanged("Schema");
        }
      }
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// PropertyRef, Schema, Table, Constrained and SeparateFK are all copied.
    /// </summary>
    public object Clone() {
      // PropertyRef is shared with the clone, not copied. Setting values through the initializer
      // raises notifications only on the new object.
      return new HibernateRelationPropertyMappingObject {
        PropertyRef = this.propertyRef,
        Constrained = this.constrained,
        SeparateFK = this.separateFK,
        Schema = this.schema,
        Table = this.table
      };
    }

    #endregion
  }
  #endregion

  #region HibernateRelationPropertyMappingValue : NotifiedPropertyObjectBase
  [DataContract]
  public class HibernateRelationPropertyMappingValue : NotifiedPropertyObjectBase {
    #region Fields
    [DataMember]
    private PropertyMappingKey mappingKey;
    [DataMember]
    private Class owner;
    [DataMember]
    private HibernateRelationProperty relationProperty;
    [DataMember]
    private ColumnMappingState mappingState;
    [DataMember]
    private Collection<HibernateRelationPropertyMappingObject> mappings;
    #endregion

    #region Constructors
    public HibernateRelationPropertyMappingValue(PropertyMappingKey mappingKey, Class owner, HibernateRelationProperty property) : this(mappingKey, owner, property, null) {
    }
    /// <summary>
    /// A supplied mapping is stored and the state starts as None; without one, the list stays empty
    /// and the state is NewValue.
    /// </summary>
    public HibernateRelationPropertyMappingValue(PropertyMappingKey mappingKey, Class owner, HibernateRelationProperty property, HibernateRelationPropertyMappingObject mapping) {
      this.mappingKey = mappingKey;
      this.owner = owner;
      this.relationProperty = property;
      mappings = new Devart.ObjectModel.ObservableCollection<HibernateRelationPropertyMappingObject>();
      if (mapping != null) {
        this.mappingState = ColumnMappingState.None;
        mappings.Add(mapping);
      }
      else
        this.mappingState = ColumnMappingState.NewValue;
    }
    #endregion

    #region Properties
    #region Public

    /// <summary>
    /// Unlike the other setters, this one notifies even when the key does not change.
    /// </summary>
    public PropertyMappingKey MappingKey {
      get { return mappingKey; }
      set {
        SendPropertyChanging("MappingKey");
        this.mappingKey = value;
        SendPropertyChanged("MappingKey");
      }
    }

    public Class Owner {
      get { return owner; }
    }

    public HibernateRelationProperty RelationProperty {
      get { return relationProperty; }

      set { this.relationProperty = value; }
    }

    #endregion

    public HibernateRelationPropertyMappingObject Mapping {
      get {
        // With nothing stored, every call builds a fresh object from the relation property's own
        // settings and its association's schema and table, so edits to that object are lost unless
        // it is assigned back. The association must be a HibernateAssociation, or the cast throws.
        if (mappings.Count > 0)
          return mappings[0];
        else
          return new HibernateRelationPropertyMappingObject {
            Constrained = relationProperty.Constrained,
            PropertyRef = relationProperty.PropertyRef,
            SeparateFK = relationProperty.SeparateFK,
            Schema = ((HibernateAssociation)relationProperty.Association).Schema,
            Table = ((HibernateAssociation)relationProperty.Association).Table
          };
      }

      set {
        // When nothing is stored, Mapping yields a new object that never equals value, so the
        // value is always stored; otherwise storing the same instance again is skipped, and any
        // other value replaces what was stored.
        if (!ReferenceEquals(value, Mapping)) {
          mappings.Clear();
          mappings.Add(value);
        }
      }
    }

    internal Collection<HibernateRelationPropertyMappingObject> Mappings {
      get { return mappings; }
    }

    public ColumnMappingState MappingState {
      get { return mappingState; }

      set {
        if (value != mappingState) {
          SendPropertyChanging("MappingState");
          this.mappingState = value;
          SendPropertyChanged("MappingState");
        }
      }
    }
    #endregion
  }
  #endregion

  #region HibernateRelationPropertyMappingValueCollection : ObservableCollection
  [CollectionDataContract]
  public class HibernateRelationPropertyMappingValueCollection : Devart.ObjectModel.ObservableCollection<HibernateRelationPropertyMappingValue> {
    public HibernateRelationPropertyMappingValueCollection() {
    }

    public HibernateRelationPropertyMappingValueCollection(System.Collections.Generic.List<HibernateRelationPropertyMappingValue> list)
      : base(list) {
    }

    /// <summary>
    /// Returns the first value whose key equals key, or null if there is none.
    /// </summary>
    public HibernateRelationPropertyMappingValue this[PropertyMappingKey key] { 
      get {
        return this.FirstOrDefault(item => item.MappingKey.Equals(key));
        }
    }

    /// <summary>
    /// A missing key counts as success: the method returns true without removing anything.
    /// </summary>
    public bool Remove(PropertyMappingKey key) {
      HibernateRelationPropertyMappingValue item = this[key];
      return item == null ? true : Remove(item);
    }

  }
  #endregion
}
