// Stand-in for Wintellect PowerCollections (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
  // Set kept sorted by a comparison; items comparing equal are stored once.
  public class OrderedSet<T> : ICollection<T>
  {
    private readonly List<T> items = new List<T>();
    private readonly IComparer<T> comparer;

    public OrderedSet(Comparison<T> comparison)
    {
      comparer = Comparer<T>.Create(comparison);
    }

    public int Count { get { return items.Count; } }
    public bool IsReadOnly { get { return false; } }

    public bool Add(T item)
    {
      int index = items.BinarySearch(item, comparer);
      // An equal item is dropped here; PowerCollections replaces the stored item with it instead.
      if (index >= 0)
        return false;
      items.Insert(~index, item);
      return true;
    }

    void ICollection<T>.Add(T item) { Add(item); }
    public T[] ToArray() { return items.ToArray(); }
    public void Clear() { items.Clear(); }
    public bool Contains(T item) { return items.BinarySearch(item, comparer) >= 0; }
    public void CopyTo(T[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
    public bool Remove(T item)
    {
      int index = items.BinarySearch(item, comparer);
      if (index < 0)
        return false;
      items.RemoveAt(index);
      return true;
    }
    public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
  }
}
