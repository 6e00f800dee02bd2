// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  // Raised after a node's cell was edited; a handler may reject the row (Valid = false).
  public class ValidateNodeEventArgs : EventArgs
  {
    public ValidateNodeEventArgs(TreeListNode node) { Node = node; Valid = true; }
    public TreeListNode Node { get; private set; }
    public bool Valid { get; set; }
    public string ErrorText { get; set; }
  }

  public delegate void ValidateNodeEventHandler(object sender, ValidateNodeEventArgs e);
}
