/*
 * A virtual TreeList node that groups the key columns of a reference. It labels itself with the
 * referenced class's name and, when expanded, lists one ForeignKeyDataSource row per primary-key
 * property of that class's root. The grid and mapping key given at construction are passed
 * unchanged to every child row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using EntityDeveloper.Common;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.EditorDialogs;
using DevExpress.XtraTreeList.StyleFormatConditions;
using static DevExpress.XtraTreeList.TreeList;
using EntityDeveloper.Mapping;
using EntityDeveloper.DataAccess.Common;
using EntityDeveloper.Orm.Common;


namespace EntityDeveloper.DataAccess.Dialogs
{
	class ForeignKeyTreeNode : EntityDeveloper.EditorDialogs.ITreeListData, DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
	{
		public ForeignKeyTreeNode(PropertyMappingsViewGrid tlMappings, BaseClass obj, PropertyMappingKey relationKey)
		{
			this.m_tlMappings = tlMappings;
			this.obj = obj;
			this.relationKey = relationKey;
		}

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
			// Only these two columns get data; other cells stay unset.
			switch (info.Column.Name)
			{
				case "tlcObject":
					info.CellData = this;
					break;
				case "tlcPropertyName":
					info.CellData = String.Format("Foreign key (reference to {0})", this.obj.Name);
					break;
			}
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			// For a DataAccessClass the primary keys come from its RootClass; any other class is
			// used as is.
			BaseClass rootClass = this.obj is DataAccessClass ? ((DataAccessClass)this.obj).RootClass : this.obj;
			info.Children = new List<DevExpress.XtraTreeList.TreeList.IVirtualTreeListData>();
			foreach (DataAccessProperty prop in rootClass.Properties)
			{
				if (prop.PrimaryKey)
				{
					// The grid's factory must return a ForeignKeyDataSource for these arguments,
					// or this cast throws.
					ForeignKeyDataSource propertyMappingsDataSource = (ForeignKeyDataSource)this.m_tlMappings.CreatePropertyDataSource(
							this.m_tlMappings,
							rootClass, prop, this.relationKey);
					
					info.Children.Add(propertyMappingsDataSource);
				}
			}
		}
		
		/// <summary>
		/// Left empty, so the node's cells cannot be edited.
		/// </summary>
		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		public int GetImageIndex()
		{
			return -1;
		}

		PropertyMappingsViewGrid m_tlMappings;
		BaseClass obj;
		PropertyMappingKey relationKey;
	}
}
