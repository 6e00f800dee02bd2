/*
 * Supplies virtual tree-list data for an entity inheritance. Its only possible child is a
 * foreign-key node for the base class, added when a base class is set and keyed by the inheritance
 * itself. Reading or writing a cell value does nothing.
 */
using System.Collections.Generic;

using DevExpress.XtraTreeList;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
    internal class InheritanceMappingsDataSource : ITreeListData, TreeList.IVirtualTreeListData
    {
        PropertyMappingsViewGrid owner;
        EntityInheritance inheritance;

        public InheritanceMappingsDataSource(PropertyMappingsViewGrid owner, EntityInheritance inheritance)
        {
            this.owner = owner;
            this.inheritance = inheritance;
        }
    
        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
        }

        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            // Children is always assigned, so an inheritance without a base class yields an empty
            // list rather than null.
            info.Children = new List<TreeList.IVirtualTreeListData>();

            if (inheritance.BaseClass != null)
            {
                // The key is built from no items, only the inheritance.
                PropertyMappingKey baseAssociationEndMappingKey = new PropertyMappingKey((IEnumerable<object>)null, inheritance);
                // The cast throws if BaseClass is not an EntityClass.
                info.Children.Add(new ForeignKeyTreeData(owner, (EntityClass)inheritance.BaseClass, baseAssociationEndMappingKey));
            }
        }

        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
        }

        public int GetImageIndex()
        {
            // Returns -1 for every node.
            return -1;
        }
    }
}
