/*
 * Works like InheritanceTreeNode but for a join table: a virtual TreeList node with no cell data
 * and no editing, whose only possible child is a ForeignKeyTreeNode referencing the join table's
 * base class.
 */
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
	class JoinTableTreeNode : EntityDeveloper.EditorDialogs.ITreeListData, DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
	{
		public JoinTableTreeNode(PropertyMappingsViewGrid tlMappings, EntityDeveloper.DataAccess.DataAccessJoinTable complexMapping)
		{
			this.m_tlMappings = tlMappings;
			this.mc = complexMapping;
		}

		public int GetImageIndex()
		{
			return -1;
		}

		public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
		{
		}

		public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
		{			
			info.Children = new List<DevExpress.XtraTreeList.TreeList.IVirtualTreeListData>();
			// A join table without a base class yields an empty node with nothing to expand.
			if (this.mc.BaseClass != null)
			{
				// The key pairs null with this join table, and ForeignKeyTreeNode passes it to
				// each primary-key row it creates.
				PropertyMappingKey inheritanceKey = new PropertyMappingKey(null, this.mc);
				// Unlike InheritanceTreeNode, the base class is passed without a cast to
				// DataAccessClass.
				info.Children.Add(new ForeignKeyTreeNode(this.m_tlMappings, this.mc.BaseClass, inheritanceKey));
			}
		}
		
		public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
		{
		}

		PropertyMappingsViewGrid m_tlMappings;
		EntityDeveloper.DataAccess.DataAccessJoinTable mc;
	}
}
