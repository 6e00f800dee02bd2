// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
  public class BarItemLinkCollection : IEnumerable
  {
    readonly List<BarItemLink> list = new List<BarItemLink>();
    readonly LinkHost host;

    public BarItemLinkCollection()
    {
    }

    internal BarItemLinkCollection(LinkHost host)
    {
      this.host = host;
    }

    public int Count => list.Count;

    public BarItemLink this[int index] => list[index];

    public int IndexOf(BarItemLink link) => list.IndexOf(link);

    public BarItemLink Add(BarItem item) => Insert(list.Count, item);

    public BarItemLink Insert(int index, BarItem item)
    {
      BarItemLink link = item.CreateLink();
      InsertLink(index, link, null);
      return link;
    }

    internal void InsertLink(int index, BarItemLink link, LinkPersistInfo info)
    {
      link.host = host;
      list.Insert(index, link);
      link.Item.links.Add(link);
      if (host != null)
      {
        host.Infos.InsertInfo(index, info ?? new LinkPersistInfo(link));
        host.Changed();
      }
    }

    public void Remove(BarItemLink link)
    {
      int index = list.IndexOf(link);
      if (index >= 0)
        RemoveAt(index);
    }

    public void RemoveAt(int index)
    {
      BarItemLink link = list[index];
      list.RemoveAt(index);
      link.Item.links.Remove(link);
      link.Detach();
      if (host != null)
      {
        host.Infos.RemoveInfoAt(index);
        host.Changed();
      }
    }

    public void Clear()
    {
      for (int i = list.Count - 1; i >= 0; i--)
        RemoveAt(i);
    }

    public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
  }
}
