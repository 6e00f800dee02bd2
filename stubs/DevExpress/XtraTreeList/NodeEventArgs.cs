// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  // Tells about a node (for example the node that just got the focus).
  public class NodeEventArgs : EventArgs
  {
    public NodeEventArgs(TreeListNode node) { Node = node; }
    public TreeListNode Node { get; private set; }
  }

  public delegate void NodeEventHandler(object sender, NodeEventArgs e);
}
