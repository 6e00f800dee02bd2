using System.Runtime.InteropServices;

namespace MSHelpControls
{
  // Raw COM event delegate: the node handle and the click point as the control reports them.
  [ComVisible(false)]
  public delegate void IHxTreeViewEvents_NodeRightClickEventHandler([In] int hNode, [In] int x, [In] int y);
}
