// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
  // The persist infos of a link owner. Each info is linked at once, so the infos and the live links
  // stay one list.
  public class LinksInfo : IEnumerable
  {
    readonly List<LinkPersistInfo> list = new List<LinkPersistInfo>();
    readonly LinkHost host;

    internal LinksInfo(LinkHost host)
    {
      this.host = host;
    }

    public int Count => list.Count;

    public LinkPersistInfo this[int index] => list[index];

    public int IndexOf(LinkPersistInfo info) => list.IndexOf(info);

    public void Add(LinkPersistInfo info) => Insert(list.Count, info);

    public void AddRange(LinkPersistInfo[] infos)
    {
      foreach (LinkPersistInfo info in infos)
        Add(info);
    }

    public void Insert(int index, LinkPersistInfo info)
    {
      BarItemLink link = info.Item.CreateLink();
      link.BeginGroup = info.beginGroup;
      link.Visible = info.visible;
      host.Links.InsertLink(index, link, info);
    }

    public void Remove(LinkPersistInfo info)
    {
      int index = list.IndexOf(info);
      if (index >= 0)
        host.Links.RemoveAt(index);
    }

    internal void InsertInfo(int index, LinkPersistInfo info)
    {
      info.Link = host.Links[index];
      list.Insert(index, info);
    }

    internal void RemoveInfoAt(int index)
    {
      list[index].Link = null;
      list.RemoveAt(index);
    }

    public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
  }
}
