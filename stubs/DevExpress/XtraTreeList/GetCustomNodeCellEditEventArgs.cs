// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  // Lets a handler pick the editor of one cell (RepositoryItem; starts as the column's ColumnEdit).
  public class GetCustomNodeCellEditEventArgs : EventArgs
  {
    public GetCustomNodeCellEditEventArgs(TreeListNode node, TreeListColumn column, RepositoryItem item)
    {
      Node = node; Column = column; RepositoryItem = item;
    }
    public TreeListNode Node { get; private set; }
    public TreeListColumn Column { get; private set; }
    public RepositoryItem RepositoryItem { get; set; }
  }

  public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);
}
