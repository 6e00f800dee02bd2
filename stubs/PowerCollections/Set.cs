// Stand-in for Wintellect PowerCollections (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
  public class Set<T> : ICollection<T>
  {
    private readonly HashSet<T> items = new HashSet<T>();

    public int Count { get { return items.Count; } }
    public bool IsReadOnly { get { return false; } }

    /// <summary>
    /// Keeps the stored equal item; PowerCollections replaces it with the new one.
    /// </summary>
    public void Add(T item) { items.Add(item); }

    public void AddMany(IEnumerable<T> collection)
    {
      foreach (T item in collection)
        items.Add(item);
    }

    public void ForEach(Action<T> action)
    {
      foreach (T item in new List<T>(items))
        action(item);
    }

    public void Clear() { items.Clear(); }
    public bool Contains(T item) { return items.Contains(item); }
    public void CopyTo(T[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
    public bool Remove(T item) { return items.Remove(item); }
    public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
  }
}
