/*
 * Supplies a virtual tree of a class's properties and their source columns. The root makes one
 * node for each property, each with an empty path. A complex-type node makes child nodes for the
 * properties of its type and extends the path with itself. Column 0 holds the property object and
 * column 1 holds the source column name looked up by that path; an edit to column 1 is written
 * back into the property's mapping. The root itself gives no cell values and takes no edits.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using EntityDeveloper;
using EntityDeveloper.Linq;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EditorDialogs.Linq
{
	class PropertyTreeData : TreeList.IVirtualTreeListData
	{
		private Class mappedType;
		/// <summary>
		/// LinqClassMappingFrame compares column-0 strings with this text to choose the inheritance
		/// icon and to lock editing.
		/// </summary>
		public const string InheritancesNodeText = "Inheritances";

		public PropertyTreeData(Class mappedType)
		{
			this.mappedType = mappedType;
		}

		#region IVirtualTreeListData Members

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			info.Children = new List<TreeList.IVirtualTreeListData>();
			// Each property is cast to LinqProperty, so any other kind of property throws here.
			foreach (LinqProperty prop in mappedType.Properties)
			{
				info.Children.Add(new PropertyTreeNode(mappedType, prop, new PropertyMappingKey(null)));
			}
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		#endregion

		private class PropertyTreeNode : TreeList.IVirtualTreeListData
		{
			private Class mappedType;
			private LinqProperty prop;
			private PropertyMappingKey Path;
			private bool isComplexPropertyChild = false;

			public PropertyTreeNode(Class mappedType, LinqProperty prop, PropertyMappingKey path)
				: this(mappedType, prop, path, false)
			{ }

			public PropertyTreeNode(Class mappedType, LinqProperty prop, PropertyMappingKey path, bool isComplexPropertyChild)
			{
				this.mappedType = mappedType;
				this.isComplexPropertyChild = isComplexPropertyChild;
				this.prop = prop;
				this.Path = new PropertyMappingKey(path.PropertyPath);
			}

			public PropertyMappingKey MappingKey
			{
				get
				{
					return Path;
				}
			}

			#region IVirtualTreeListData Members

			public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
			{
				// Column 0 carries the property object itself, which the frame reads to pick icons
				// and decide whether a cell can be edited.
				if (info.Column.VisibleIndex == 0)
				{
					info.CellData = prop;
				}
				else
				{
					// Complex-type nodes have no column of their own, so their second cell stays
					// empty.
					if (!prop.IsComplexType)
					{
						MappableDbColumn source = prop.PropertyMapping.GetSource(Path);
						info.CellData = source.Name;
					}
				}
			}

			public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
			{
				info.Children = new List<PropertyTreeNode>();
				if (prop.IsComplexType)
				{
					// The child path is the parent's path plus this property. For example, a
					// top-level complex property with path [] gives its children the path
					// [itself], and a complex child of that property extends it to two entries.
					PropertyMappingKey path = new PropertyMappingKey(new List<object>(this.Path.PropertyPath) { prop });
					foreach (LinqProperty childProp in ((ComplexType)this.prop.Type).Properties)
					{
						PropertyTreeNode propDataSource = new PropertyTreeNode(mappedType, childProp, path);
						info.Children.Add(propDataSource);
					}
				}
			}

			public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
			{
				if (info.Column.VisibleIndex == 1 && !prop.IsComplexType)
				{
					// A null or empty value clears the mapping. A property with IsComplexParent
					// drops the source stored for this path, and any other property has its Source
					// set to "".
					if (info.NewCellData == null || info.NewCellData.ToString() == string.Empty)
					{
						if (prop.IsComplexParent)
						{
							prop.PropertyMapping.SpecificSource.Remove(Path);
							return;
						}
						prop.Source = "";
					}
					else
					{
						// A non-empty value renames the editable source for this path, then stores
						// that source back into the mapping under the same path.
						MappableDbColumn source = prop.PropertyMapping.GetSourceForEdit(Path);
						source.Name = info.NewCellData.ToString();
						prop.PropertyMapping.SetSource(Path, mappedType, prop, source);
					}
				}
			}

			#endregion
		}
	}
}
