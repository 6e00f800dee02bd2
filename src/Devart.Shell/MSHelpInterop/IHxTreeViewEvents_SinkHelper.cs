using System.Runtime.InteropServices;

namespace MSHelpControls
{
  // One advised sink per added handler: the event provider fills one delegate and the cookie.
  [ClassInterface(ClassInterfaceType.None)]
  public sealed class IHxTreeViewEvents_SinkHelper : IHxTreeViewEvents
  {
    public int m_dwCookie;
    public IHxTreeViewEvents_NodeClickEventHandler m_NodeClickDelegate;
    public IHxTreeViewEvents_NodeRightClickEventHandler m_NodeRightClickDelegate;

    public void NodeClick(int hNode)
    {
      if (m_NodeClickDelegate != null)
        m_NodeClickDelegate(hNode);
    }

    public void NodeRightClick(int hNode, int x, int y)
    {
      if (m_NodeRightClickDelegate != null)
        m_NodeRightClickDelegate(hNode, x, y);
    }
  }
}
