// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars
{
  public class BarManagerCategoryCollection : IEnumerable
  {
    readonly List<BarManagerCategory> list = new List<BarManagerCategory>();

    public int Count => list.Count;

    public BarManagerCategory this[int index] => list[index];

    public BarManagerCategory this[string name] => list.Find(c => c.Name == name);

    public int IndexOf(string name) => list.FindIndex(c => c.Name == name);

    public BarManagerCategory Add(string name)
    {
      BarManagerCategory category = new BarManagerCategory(name);
      list.Add(category);
      return category;
    }

    public void Sort(IComparer comparer)
    {
      list.Sort((a, b) => comparer.Compare(a, b));
    }

    public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
  }
}
