/*
 * Records how one entity association is stored: the storage entity it maps to, a RoleMapping for
 * each end, a list of conditions and query-view text. The constructor binds both role mappings to
 * the same storage entity. IntitMapping, Clear, MapRoles and MapRelation each rebind MappingEntity
 * and both role mappings together, so the three stay consistent. MapRoles can give the child end a
 * different table, whereas MapRelation puts both ends on the parent role's table. IntitMapping and
 * Clear empty the condition list, while MapRelation only appends to it.
 */
using System;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Data.Objects.DataClasses;

using EntityDeveloper.EntityFramework.Storage;
using Devart.ObjectModel;
using Devart.Common;

namespace EntityDeveloper.EntityFramework.Mapping {
  /// <summary>
  /// KnownType declares the concrete collection type that conditions holds, so the DataContract
  /// serializer can handle the field typed as Collection.
  /// </summary>
  [KnownType(typeof(Devart.ObjectModel.ObservableCollection<ConditionMapping>))]
  [DataContract]
  public class EntityAssociationMapping : NotifiedPropertyObjectBase {

    #region fields
    [DataMember]
    private EntityAssociation mappingAssociation;

    [DataMember]
    private EntityDeveloper.EntityFramework.Storage.StorageEntity mappingEntity;

    [DataMember]
    private RoleMapping parentMapping;
    [DataMember]
    private RoleMapping childMapping;
    [DataMember]
    private Collection<ConditionMapping> conditions;
    [DataMember]
    private string queryView;
    #endregion fields

    #region constructor
    /// <summary>
    /// Creates a mapping with no storage entity and without initializing property mappings.
    /// </summary>
    public EntityAssociationMapping(EntityAssociation mappingAssociation) 
      : this(mappingAssociation, null, false) {
    }

    public EntityAssociationMapping(EntityAssociation mappingAssociation, StorageEntity mappingEntity, bool initPropertiesMapping) {
      this.mappingAssociation = mappingAssociation;
      this.mappingEntity = mappingEntity;
      // Each end gets its own RoleMapping, both on the same storage entity, and
      // initPropertiesMapping is passed through to each.
      this.parentMapping = new RoleMapping(mappingAssociation.Parent, mappingEntity, initPropertiesMapping);
      this.childMapping = new RoleMapping(mappingAssociation.Child, mappingEntity, initPropertiesMapping);
      this.conditions = new Devart.ObjectModel.ObservableCollection<ConditionMapping>();
      // Starts as an empty string rather than null.
      this.queryView = string.Empty;
    }
    #endregion constructor

    #region public

    #region Properties
    public StorageEntity MappingEntity {
      get { return mappingEntity; }
      set {
        if (this.mappingEntity != value) {
          SendPropertyChanging("MappingEntity");
          this.mappingEntity = value;
          SendPropertyChanged("MappingEntity");
        }
      }
    }

    /// <summary>
    /// Does nothing when the entity is unchanged. Otherwise it rebinds both ends, remaps primary
    /// keys on each and drops every condition, because the conditions reference columns. The
    /// storage model calls it with null to unmap an association without removing it.
    /// </summary>
    public void IntitMapping(StorageEntity value) {
      if (mappingEntity != value) {
        MappingEntity = value;
        parentMapping.StorageEntity = value;
        childMapping.StorageEntity = value;
        Parent.MapPrimaryKeys();
        Child.MapPrimaryKeys();
        Conditions.Clear();
      }
    }

    /// <summary>
    /// Unlike IntitMapping, this runs unconditionally and does not remap primary keys.
    /// </summary>
    public void Clear() {
      MappingEntity = null;
      parentMapping.StorageEntity = null;
      childMapping.StorageEntity = null;
      Conditions.Clear();
    }

    /// <summary>
    /// The parent end is put on storageRole's table and the child end on the opposite role's table.
    /// By default each end's columns are paired with its own opposite role's columns. When
    /// roleMappingStorageRole is given, both ends are paired against its columns instead. Existing
    /// conditions are left as they are.
    /// </summary>
    internal void MapRoles(StorageRole storageRole, StorageRole oppositeStorageRole, StorageRole roleMappingStorageRole) {
      MappingEntity = storageRole.RelationTable;
      parentMapping.StorageEntity = storageRole.RelationTable;
      childMapping.StorageEntity = oppositeStorageRole.RelationTable;
      this.parentMapping.MapColumnPairs(storageRole.Columns, roleMappingStorageRole == null ? storageRole.OppositeRole.Columns : roleMappingStorageRole.Columns);
      this.childMapping.MapColumnPairs(oppositeStorageRole.Columns, roleMappingStorageRole == null ? oppositeStorageRole.OppositeRole.Columns : roleMappingStorageRole.Columns);
    }

    /// <summary>
    /// Both ends and MappingEntity are put on the parent role's table. The parent pairs its columns
    /// with mappingChildRole's columns, and the child is mapped by primary keys.
    /// </summary>
    internal void MapRelation(StorageRole mappingParentRole, StorageRole mappingChildRole, StorageRelation storageRelation) {
      MappingEntity = mappingParentRole.RelationTable;
      parentMapping.StorageEntity = mappingParentRole.RelationTable;
      childMapping.StorageEntity = mappingParentRole.RelationTable;
      parentMapping.MapColumnPairs(mappingParentRole.Columns, mappingChildRole.Columns);
      this.childMapping.MapPrimaryKeys();

      // When the relation's parent end is ZeroOrOne, an IsNotNull condition is appended for each
      // nullable child column. For example, two nullable foreign-key columns add two conditions.
      // Conditions already in the list are kept.
      if (storageRelation != null && storageRelation.Parent.Multiplicity == Multiplicity.ZeroOrOne) {
        foreach (StorageColumn column in storageRelation.Child.Columns) {
          if (column.Nullable) {
            ConditionMapping isNullCondition = new ConditionMapping();
            isNullCondition.Column = column;
            isNullCondition.ConditionType = MappingConditionType.IsNotNull;
            conditions.Add(isNullCondition);
          }
        }
      }
    }


    /// <summary>
    /// Notifications fire only when the text changes.
    /// </summary>
    public string QueryView {
      get { return this.queryView; }
      set {
        if (this.queryView != value) {
          SendPropertyChanging("QueryView");
          this.queryView = value;
          SendPropertyChanged("QueryView");
        }
      }
    }

    /// <summary>
    /// Returns the live collection itself, which callers modify in place.
    /// </summary>
    public Collection<ConditionMapping> Conditions {
      get { return this.conditions; }
    }

    public RoleMapping Parent {
      get { return this.parentMapping; }
    }

    public RoleMapping Child {
      get { return this.childMapping; }
    }
    #endregion Properties
    #endregion public
  }
}
