/*
 * Feeds a DevExpress virtual tree list with a mapped class's properties and the database columns
 * they map to. ClassMappingsDataSource is the root and asks the owning PropertyMappingsViewGrid to
 * create the property nodes. Each PropertyMappingsDataSource node holds a PropertyMappingKey path.
 * A complex-type property yields child nodes for the complex type's properties under an extended
 * path, and column lookups, removals and writes all use that path. Cell reads and writes are
 * dispatched on the tree column's Name, and some edits ask the owner to refresh so the tree
 * rebuilds.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using Devart.Common;
using DevExpress.XtraEditors.Repository;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EditorDialogs
{
	/// <summary>
	/// Root node: it has no cells and only produces the top-level property nodes.
	/// </summary>
	public class ClassMappingsDataSource : ITreeListData, TreeList.IVirtualTreeListData
	{
		private PropertyMappingsViewGrid owner;
		private BaseClass mappedClass;

        public ClassMappingsDataSource(PropertyMappingsViewGrid owner, BaseClass cls)
		{
			this.mappedClass = cls;
			this.owner = owner;
		}

		#region ITreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new List<TreeList.IVirtualTreeListData>();
			// If the grid is bound to a single Property, only that property is listed; otherwise
			// every property of the class is. Either way the nodes start with an empty path key.
			if (owner.DataSource is Property) 
			{
				ITreeListData node = owner.CreatePropertyDataSource(owner, mappedClass, (Property)owner.DataSource, new PropertyMappingKey(null));
				info.Children.Add(node);
			} 
			else 
			{
				foreach (Property property in this.mappedClass.Properties)
				{
					ITreeListData node = owner.CreatePropertyDataSource(owner, this.mappedClass, property, new PropertyMappingKey(null));
					info.Children.Add(node);
				}
			}
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		#endregion

		/// <summary>
		/// Returns -1, while property nodes return 0 to 2.
		/// </summary>
		public int GetImageIndex()
		{
			return -1;
		}
	}

	/// <summary>
	/// One node per property, at the path held in propertyKeyMapping.
	/// </summary>
	public class PropertyMappingsDataSource : ITreeListData, TreeList.IVirtualTreeListData, IColumnEdit, IEdit, IPropertyDataSource
	{
		protected PropertyMappingsViewGrid owner;
		protected BaseClass mappedClass;
		protected Property prop;
		protected PropertyMappingKey propertyKeyMapping;

        public PropertyMappingsDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
		{
			this.owner = owner;
			this.mappedClass = mappedClass;
			this.prop = prop;
			// The node keeps its own PropertyMappingKey instance rather than the one passed in.
			this.propertyKeyMapping = new PropertyMappingKey(key.PropertyPath);
		}

		public BaseClass MappedClass
		{
			get { return mappedClass; }
		}

		public Property Property
		{
			get { return prop; }
		}

		public MapableProperty MapableProperty
		{
			// Null when the property is not a MapableProperty; the source accessors check for
			// this.
			get { return prop as MapableProperty; }		
		}

		public PropertyMappingKey PropertyKeyMapping
		{
			get { return propertyKeyMapping; }
		}

		#region ITreeListData Members

        public virtual void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
            // Case labels must match the grid's column names; for an unknown name CellData is left
            // unset.
            switch (info.Column.Name)
            {
                case "tlcObject": 
                    // The object column receives the node itself rather than a value.
                    info.CellData = this; 
                    break;
                case "tlcPropertyName":
                    info.CellData = prop.Name;
                    break;
                case "tlcMappingColumn":
                    MappableDbColumn column = this.GetSource();
                    if (column != null)
                        info.CellData = column.Name;
                    break;
                case "tlcType":
                    info.CellData = prop.Type;
                    break;
                case "tlcNullable":
                    info.CellData = prop.Nullable;
                    break;
                case "tlcEntityKey":
                    info.CellData = prop.PrimaryKey;
                    break;
            }
		}

        public virtual void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new List<ITreeListData>();

            if (prop.IsComplexType)
			{
				// Only an entity-side node adds itself to the path. For Customer.Address of type
				// AddressType, City gets the key [Address]. Under a ComplexType class, children
				// keep the parent's path unchanged.
				List<object> newPropertyPath = new List<object>(this.propertyKeyMapping.PropertyPath);
				if (!(mappedClass is ComplexType))
					newPropertyPath.Add(prop);
                PropertyMappingKey newMappingKey = new PropertyMappingKey(newPropertyPath);
                // Relies on IsComplexType meaning that Type is a ComplexType, or the cast throws.
                foreach (Property property in ((ComplexType)prop.Type).Properties)
				{
					PropertyMappingsDataSource node = owner.CreatePropertyDataSource(owner, mappedClass, property, newMappingKey);
					info.Children.Add(node);
				}
			}
		}

        public virtual void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
            switch (info.Column.Name)
            {
                case "tlcPropertyName":
                    prop.Name = info.NewCellData.ToString();
                    break;
                case "tlcMappingColumn":
                    // Complex-type rows have no column of their own, so edits to them are ignored.
                    if (prop.IsComplexType)
                        break;
                    string columnName = info.NewCellData.ToString();
                    // An empty name means remove the mapping when the owner allows it. A nested
                    // path drops its specific source, while a top-level mapping just gets a blank
                    // source name. If removal is not allowed, an unmapped row is left alone, and a
                    // mapped row falls through and has its source renamed to "".
                    if (columnName == "")
                    {
                        if (owner.CanRemoveMapping())
                        {
                            if (this.propertyKeyMapping.PropertyPath.Count > 0)
                                this.MapableProperty.PropertyMapping.SpecificSource.Remove(this.propertyKeyMapping);
                            else
                                this.MapableProperty.PropertyMapping.Source.Name = "";
                            break;
                        }
                        else if (this.GetSource() == null)
                            break;
                    }
                    MappableDbColumn source = this.GetSourceForEdit();
                    if (source == null)
                        break;
                    // A source is written only when its name actually changes.
                    if (columnName != source.Name)
                    {
                        source.Name = columnName;
                        this.SetSource(source);
                    }
                    break;
                case "tlcType":
                    // The old kind is captured before assignment. A refresh happens only when the
                    // old or the new type is complex, since only then do the child rows change:
                    // string to int does not refresh, but string to AddressType does.
                    bool isComplexType = prop.Type is ComplexType;
                    prop.Type = info.NewCellData;
                    if (!(info.NewCellData is ComplexType) && !isComplexType)
                        break;
                    owner.RefreshDataSource();
                    break;
                case "tlcNullable":
                    prop.Nullable = (bool)info.NewCellData;
                    break;
                case "tlcEntityKey":
                    prop.PrimaryKey = (bool)info.NewCellData;
                    // A key change always refreshes the whole tree.
                    owner.RefreshDataSource();
                    break;
            }
		}

        public virtual int GetImageIndex()
		{
			// The enum check comes first, so an enum property gets image 2 even if IsComplexType
			// were also true.
			if (prop.IsEnumType)
				return 2;
			else if (prop.IsComplexType)
				return 1;
			else
				return 0;
		}

		#endregion

		#region IEdit Members

		public bool CanEdit()
		{
			// Complex-type rows are read-only; only their children can be edited.
			return !prop.IsComplexType;
		}

		#endregion

		#region IColumnEdit Members

        public virtual MappableDbColumn GetSource()
		{
			// Complex-type properties and non-mapable properties have no source, so null is
			// returned for both.
			if (!prop.IsComplexType)
			{
                if (this.MapableProperty == null)
                    return null;
				return MapableProperty.PropertyMapping.GetSource(propertyKeyMapping);
			}
			else return null;
		}

        public MappableDbColumn GetSourceForEdit()
        {
            if (!prop.IsComplexType)
            {
                if (this.MapableProperty == null)
                    return null;
                return MapableProperty.PropertyMapping.GetSourceForEdit(propertyKeyMapping);
            }
            else return null;
        }

		public void SetSource(MappableDbColumn column)
		{
            if (this.MapableProperty == null)
                return;
			// Only nested paths are stored here, and mappedClass must then be a Class or the cast
			// throws. For a top-level path nothing is written, so the caller's source.Name
			// assignment is the only change.
			if (!prop.IsComplexType)
                if (propertyKeyMapping.PropertyPath.Count > 0)
                    this.MapableProperty.PropertyMapping.SetSource(propertyKeyMapping, (Class)this.mappedClass, this.MapableProperty, column);
		}

		#endregion
	}
}
