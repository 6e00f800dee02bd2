// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  // Lets a handler choose the state image (an index into StateImageList, -1 for none) of a node.
  public class GetStateImageEventArgs : EventArgs
  {
    public GetStateImageEventArgs(TreeListNode node, int index) { Node = node; NodeImageIndex = index; }
    public TreeListNode Node { get; private set; }
    public int NodeImageIndex { get; set; }
  }

  public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);
}
