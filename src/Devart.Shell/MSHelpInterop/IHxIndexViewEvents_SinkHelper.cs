using System.Runtime.InteropServices;

namespace MSHelpControls
{
  // One advised sink per added handler: the event provider fills one delegate and the cookie.
  [ClassInterface(ClassInterfaceType.None)]
  public sealed class IHxIndexViewEvents_SinkHelper : IHxIndexViewEvents
  {
    public int m_dwCookie;
    public IHxIndexViewEvents_ItemClickEventHandler m_ItemClickDelegate;
    public IHxIndexViewEvents_ItemSelectEventHandler m_ItemSelectDelegate;

    public void ItemClick(int iItem)
    {
      if (m_ItemClickDelegate != null)
        m_ItemClickDelegate(iItem);
    }

    public void ItemSelect(int iItem)
    {
      if (m_ItemSelectDelegate != null)
        m_ItemSelectDelegate(iItem);
    }
  }
}
