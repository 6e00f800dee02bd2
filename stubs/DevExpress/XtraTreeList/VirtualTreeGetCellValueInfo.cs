// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList
{
  // Asks a virtual data object (Node) for the value of its cell in Column; it answers in CellData.
  public class VirtualTreeGetCellValueInfo
  {
    public VirtualTreeGetCellValueInfo(object node, TreeListColumn column) { Node = node; Column = column; }
    public object Node { get; private set; }
    public TreeListColumn Column { get; private set; }
    public object CellData { get; set; }
  }
}
