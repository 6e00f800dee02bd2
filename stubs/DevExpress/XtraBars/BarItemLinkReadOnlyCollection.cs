// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
  public class BarItemLinkReadOnlyCollection : IEnumerable
  {
    readonly List<BarItemLink> list;

    internal BarItemLinkReadOnlyCollection(List<BarItemLink> list)
    {
      this.list = list;
    }

    public int Count => list.Count;

    public BarItemLink this[int index] => list[index];

    public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
  }
}
