// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList
{
  // Hands an edited cell value (NewCellData) to the virtual data object (Node) that owns the row.
  public class VirtualTreeSetCellValueInfo
  {
    public VirtualTreeSetCellValueInfo(object node, TreeListColumn column, object oldCellData, object newCellData)
    {
      Node = node; Column = column; OldCellData = oldCellData; NewCellData = newCellData;
    }
    public object Node { get; private set; }
    public TreeListColumn Column { get; private set; }
    public object OldCellData { get; private set; }
    public object NewCellData { get; private set; }
  }
}
