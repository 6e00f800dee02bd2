// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
  // The items of a manager.
  public class BarItemCollection : IEnumerable
  {
    readonly BarManager manager;
    readonly List<BarItem> list = new List<BarItem>();

    internal BarItemCollection(BarManager manager)
    {
      this.manager = manager;
    }

    public int Count => list.Count;

    public BarItem this[int index] => list[index];

    public BarItem this[string name] => list.Find(item => item.Name == name);

    public int IndexOf(BarItem item) => list.IndexOf(item);

    public int Add(BarItem item)
    {
      int index = list.IndexOf(item);
      if (index >= 0)
        return index;
      list.Add(item);
      item.Manager = manager;
      return list.Count - 1;
    }

    public void AddRange(BarItem[] items)
    {
      foreach (BarItem item in items)
        Add(item);
    }

    public void Remove(BarItem item)
    {
      list.Remove(item);
    }

    public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
  }
}
