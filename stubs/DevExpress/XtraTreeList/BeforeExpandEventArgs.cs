// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  // A node is about to expand; a handler may append its children, or clear CanExpand to keep it closed.
  public class BeforeExpandEventArgs : NodeEventArgs
  {
    public BeforeExpandEventArgs(TreeListNode node) : base(node) { CanExpand = true; }
    public bool CanExpand { get; set; }
  }

  public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);
}
