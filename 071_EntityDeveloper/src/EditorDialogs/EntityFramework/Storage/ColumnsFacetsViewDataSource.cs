/*
 * Supplies the root level of a DevExpress virtual tree list for one storage entity. The entity
 * node itself shows no cell values and accepts no edits. Its children are one
 * ColumnFasetsDataSource per column, each given the same owning grid.
 */
using DevExpress.XtraTreeList;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mappings;
using System.Collections.Generic;


namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
	internal class ColumnsFacetsViewDataSource : TreeList.IVirtualTreeListData
	{
		public ColumnsFacetsViewDataSource(StorageEntity entity, StorageColumnsFacetsGrid owner)
		{
			this.owner = owner;
			this.Entity = entity;
		}

		public StorageEntity Entity { get; private set; }

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			// A new list is built on every call, so the children follow the entity's current
			// columns and their order.
			info.Children = new List<TreeList.IVirtualTreeListData>();
			foreach (StorageColumn property in Entity.Columns)
				info.Children.Add(new ColumnFasetsDataSource(property, owner));
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		private StorageColumnsFacetsGrid owner;
	}
}
