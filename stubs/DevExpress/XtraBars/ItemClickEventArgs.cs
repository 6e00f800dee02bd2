// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;

namespace DevExpress.XtraBars
{
  public class ItemClickEventArgs : EventArgs
  {
    public ItemClickEventArgs(BarItem item, BarItemLink link)
    {
      Item = item;
      Link = link;
    }

    public BarItem Item { get; }
    public BarItemLink Link { get; }
  }

  public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
}
