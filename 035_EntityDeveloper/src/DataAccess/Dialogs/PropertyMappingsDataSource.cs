/*
 * Supplies the rows of a virtual DevExpress tree list that shows property-to-column mappings. An
 * inheritance node or a join-table node gets one foreign-key child only when it has a base class.
 * That child lists the referenced class's primary-key properties as property rows. Each row is
 * built through the owning grid and carries the parent's mapping key. The property rows resolve
 * their column by trying relation-specific mappings before the general one.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;
using DevExpress.XtraEditors.Repository;
using System.Linq;
using static DevExpress.XtraTreeList.TreeList;
namespace EntityDeveloper.DataAccess.Dialogs {
    /// <summary>
    /// Inheritance node: it fills no cells of its own, and its only possible child is the
    /// foreign-key node for the base class.
    /// </summary>
    class InheritanceMappingsDataSource : ITreeListData, IVirtualTreeListData {
        PropertyMappingsViewGrid owner;
        DataAccessInheritance inheritance;
        public InheritanceMappingsDataSource(PropertyMappingsViewGrid owner, DataAccessInheritance inheritance) {
            this.owner = owner;
            this.inheritance = inheritance;
        }
        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info) {}
        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info) {
            info.Children = new List<IVirtualTreeListData>();
            if (inheritance.BaseClass != null) {
                // The key is built from a null first argument and the inheritance itself, so the
                // mappings of the rows below are looked up under this inheritance.
                PropertyMappingKey key = new PropertyMappingKey(null, inheritance);
                // The base class is cast to DataAccessClass; the foreign-key node then resolves it
                // to its root class.
                info.Children.Add(new ForeignKeyMappingsDataSource(owner, (DataAccessClass)inheritance.BaseClass, key));
            }
        }
        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info) { }
        public int GetImageIndex() { return -1; }
    }
    class ForeignKeyMappingsDataSource : ITreeListData, IVirtualTreeListData {
        PropertyMappingsViewGrid owner;
        BaseClass relationClass;
        PropertyMappingKey mappingKey;
        public ForeignKeyMappingsDataSource(PropertyMappingsViewGrid owner, BaseClass relationClass, PropertyMappingKey key) {
            this.owner = owner;
            this.relationClass = relationClass;
            this.mappingKey = key;
        }
        #region IVirtualTreeListData Members
        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info) {
            switch (info.Column.Name) {
                // Only these two columns get data: tlcObject gets the node itself and
                // tlcPropertyName gets a caption; any other column is left unset.
                case "tlcObject":
                    info.CellData = this;
                    break;
                case "tlcPropertyName":
                    info.CellData = String.Format("Foreign key (reference to {0})", this.relationClass.Name);
                    break;
            }
        }
        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info) {
            info.Children = new List<IVirtualTreeListData>();

            // For a DataAccessClass, the key properties come from its RootClass, so a derived
            // class is referenced through the primary key declared at the top of its hierarchy;
            // any other class is used as it is.
            BaseClass mappedClass = relationClass is DataAccessClass ? ((DataAccessClass)relationClass).RootClass : relationClass;
            foreach (DataAccessProperty property in mappedClass.Properties)
                if (property.PrimaryKey) {
                    // Each primary-key property becomes a child row created by the owner, and it
                    // shares this node's mapping key. For example, a root class with the keys Id
                    // and Version gives two rows.
                    DataAccessPropertyMappingsDataSource propertySource = (DataAccessPropertyMappingsDataSource)owner.CreatePropertyDataSource(owner, mappedClass,
                      property, this.mappingKey);
                    info.Children.Add(propertySource);
                }
        }
        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info) { }
        #endregion
        public int GetImageIndex() { return -1; }
    }
    /// <summary>
    /// Join-table node: it works like the inheritance node, but the key is built from the join
    /// table and its BaseClass is passed without a cast.
    /// </summary>
    class JoinTableMappingsDataSource : ITreeListData, IVirtualTreeListData {
        PropertyMappingsViewGrid owner;
        DataAccessJoinTable joinTable;
        public JoinTableMappingsDataSource(PropertyMappingsViewGrid owner, DataAccessJoinTable joinTable) {
            this.owner = owner;
            this.joinTable = joinTable;
        }
        #region ITreeListData Members
        public int GetImageIndex() { return -1; }
        #endregion
        #region IVirtualTreeListData Members
        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info) { }
        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info) {
            info.Children = new List<IVirtualTreeListData>();
            if (joinTable.BaseClass != null) {
                PropertyMappingKey key = new PropertyMappingKey(null, joinTable);
                info.Children.Add(new ForeignKeyMappingsDataSource(owner, joinTable.BaseClass, key));
            }
        }
        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info) { }
        #endregion
    }

    class DataAccessPropertyMappingsDataSource : PropertyMappingsDataSource {
        public DataAccessPropertyMappingsDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop,
                      PropertyMappingKey key)
            : base(owner, mappedClass, prop, key) { }

        public override MappableDbColumn GetSource() {
            // The specific lookup runs only for a non-complex property whose mapping path starts
            // with a DataAccessProperty and ends with a DataAccessRelationProperty; all other
            // cases go straight to the base lookup.
            if (!prop.IsComplexType && propertyKeyMapping.PropertyPath.Count > 0 &&
                propertyKeyMapping.PropertyPath[0] is DataAccessProperty && propertyKeyMapping.PropertyPath.Last() is DataAccessRelationProperty) {
                if (MapableProperty == null)
                    return null;
                // The exact full path is tried first.
                PropertyMappingValue pm = MapableProperty.PropertyMapping.SpecificSource[propertyKeyMapping];
                if (pm != null)
                    return pm.Column;
                else {
                    // Next, a key made from the last relation property alone is tried. For
                    // example, the path [Order, Customer] is looked up as [Order, Customer] and
                    // then as [Customer].
                    PropertyMappingKey key = new PropertyMappingKey(new object[] { propertyKeyMapping.PropertyPath.Last() });
                    pm = MapableProperty.PropertyMapping.SpecificSource[key];
                    if (pm != null)
                        return pm.Column;
                }
            }
            // This is reached when neither specific mapping exists or the path does not qualify.
            return base.GetSource();
        }
    }
}
