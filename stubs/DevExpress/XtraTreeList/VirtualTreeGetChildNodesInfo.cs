// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System.Collections;

namespace DevExpress.XtraTreeList
{
  // Asks a virtual data object (Node) for its children; the object fills Children (or leaves it null).
  public class VirtualTreeGetChildNodesInfo
  {
    public VirtualTreeGetChildNodesInfo(object node) { Node = node; }
    public object Node { get; private set; }
    public IList Children { get; set; }
  }
}
