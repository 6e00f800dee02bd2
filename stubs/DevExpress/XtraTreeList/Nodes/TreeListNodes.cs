// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System.Collections.ObjectModel;

namespace DevExpress.XtraTreeList.Nodes
{
  // The child nodes of a node, or the top-level nodes of a tree list.
  public class TreeListNodes : Collection<TreeListNode>
  {
    public TreeListNode FirstNode { get { return Count > 0 ? this[0] : null; } }
    public TreeListNode LastNode { get { return Count > 0 ? this[Count - 1] : null; } }
  }
}
