// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
  // The bars of a manager.
  public class BarCollection : IEnumerable
  {
    readonly BarManager manager;
    readonly List<Bar> list = new List<Bar>();

    internal BarCollection(BarManager manager)
    {
      this.manager = manager;
    }

    public int Count => list.Count;

    public Bar this[int index] => list[index];

    public Bar this[string barName] => list.Find(bar => bar.BarName == barName);

    public int IndexOf(Bar bar) => list.IndexOf(bar);

    public int Add(Bar bar)
    {
      int index = list.IndexOf(bar);
      if (index >= 0)
        return index;
      bar.Manager?.Bars.Remove(bar);
      list.Add(bar);
      bar.Manager = manager;
      bar.ApplySettings();
      manager.UpdateDocking();
      return list.Count - 1;
    }

    public void AddRange(Bar[] bars)
    {
      foreach (Bar bar in bars)
        Add(bar);
    }

    public void Remove(Bar bar)
    {
      if (!list.Remove(bar))
        return;
      bar.PlaceIn(null);
      if (manager.MainMenu == bar)
        manager.MainMenu = null;
      if (manager.StatusBar == bar)
        manager.StatusBar = null;
      bar.Manager = null;
      manager.UpdateDocking();
    }

    public void Sort(IComparer comparer)
    {
      list.Sort((a, b) => comparer.Compare(a, b));
    }

    public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
  }
}
