using System.Collections.Generic;

namespace Devart.Diagram
{
  // Orders tree items by their position among their siblings.
  public class IndexComparer<T> : IComparer<T> where T : TreeItem<T, T>
  {
    public int Compare(T x, T y) { return (x == null ? -1 : x.Index).CompareTo(y == null ? -1 : y.Index); }
  }
}
