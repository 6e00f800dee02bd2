/*
 * Supplies the tree rows for an EntityInheritance in the mapping grid. The root contributes no
 * cell values and no image. When the inheritance has a base class, it has a single child, a
 * ForeignKeyTreeData for that class keyed by a PropertyMappingKey carrying the inheritance;
 * otherwise it has no children.
 */
using System.Collections.Generic;
using EntityDeveloper.Mapping;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EntityFrameworkCore;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
	internal class InheritanceTreeData : ITreeListData, TreeList.IVirtualTreeListData
	{

		private PropertyMappingsViewGrid owner = null;
		private EntityInheritance inheritance;

		public InheritanceTreeData(PropertyMappingsViewGrid owner, EntityInheritance inheritance)
		{
			this.owner = owner;
			this.inheritance = inheritance;
		}

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{
			// A new list is built on every request, so the child reflects the inheritance's
			// current base class.
			info.Children = new List<TreeList.IVirtualTreeListData>();
			if (this.inheritance.BaseClass != null)
			{
				PropertyMappingKey key = new PropertyMappingKey(null, this.inheritance);
				// The base class is cast to EntityClass, so any other class type throws here.
				info.Children.Add(new ForeignKeyTreeData(this.owner, (EntityClass)this.inheritance.BaseClass, key));
			}
		}

		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}


		/// <summary>
		/// -1 means this node shows no image.
		/// </summary>
		public int GetImageIndex()
		{
			return -1;
		}
	}
}
