// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Crownwood.DotNetMagic.Controls
{
  // Ordered pages of a tab control; the owner is told of every insert and removal.
  public class TabPageCollection : IEnumerable
  {
    private readonly List<TabPage> pages = new List<TabPage>();
    internal Action<TabPage> Inserted;
    internal Action<TabPage, int> Removed;

    public int Count { get { return pages.Count; } }

    public TabPage this[int index] { get { return pages[index]; } }

    public int Add(TabPage page)
    {
      Insert(pages.Count, page);
      return pages.Count - 1;
    }

    public void AddRange(TabPage[] items)
    {
      foreach (TabPage page in items)
        Add(page);
    }

    public void Insert(int index, TabPage page)
    {
      if (page == null || pages.Contains(page))
        return;
      pages.Insert(Math.Max(0, Math.Min(index, pages.Count)), page);
      if (Inserted != null)
        Inserted(page);
    }

    public void Remove(TabPage page)
    {
      int index = pages.IndexOf(page);
      if (index >= 0)
        RemoveAt(index);
    }

    public void RemoveAt(int index)
    {
      TabPage page = pages[index];
      pages.RemoveAt(index);
      if (Removed != null)
        Removed(page, index);
    }

    public void Clear()
    {
      while (pages.Count > 0)
        RemoveAt(pages.Count - 1);
    }

    public bool Contains(TabPage page) { return pages.Contains(page); }
    public int IndexOf(TabPage page) { return pages.IndexOf(page); }
    public IEnumerator GetEnumerator() { return pages.ToArray().GetEnumerator(); }
  }
}
