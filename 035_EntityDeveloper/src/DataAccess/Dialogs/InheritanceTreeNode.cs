/*
 * A virtual TreeList node for an inheritance mapping. When the inheritance has a base class, it
 * shows a single foreign-key child that references that class, and it shows nothing in its own
 * cells.
 */
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.Common;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;


namespace EntityDeveloper.DataAccess.Dialogs
{
	class InheritanceTreeNode : EntityDeveloper.EditorDialogs.ITreeListData, DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
	{
		public InheritanceTreeNode(PropertyMappingsViewGrid tlMappings, EntityDeveloper.DataAccess.DataAccessInheritance inheritance)
		{
			this.m_tlMappings = tlMappings;
			this.mc = inheritance;
		}

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{			
			info.Children = new List<DevExpress.XtraTreeList.TreeList.IVirtualTreeListData>();
			// Without a base class the child list stays empty, so the node has nothing to expand.
			if (this.mc.BaseClass != null)
			{
				PropertyMappingKey inheritanceKey = new PropertyMappingKey(null, this.mc);
				// The base class is cast to DataAccessClass, and the key pairs null with this
				// inheritance.
				info.Children.Add(new ForeignKeyTreeNode(this.m_tlMappings, (DataAccessClass)this.mc.BaseClass, inheritanceKey));
			}
		}
		
		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		public int GetImageIndex()
		{
			return -1;
		}

		PropertyMappingsViewGrid m_tlMappings;
		EntityDeveloper.DataAccess.DataAccessInheritance mc;
	}
}
