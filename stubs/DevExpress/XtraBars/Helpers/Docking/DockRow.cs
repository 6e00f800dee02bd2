// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.XtraBars.Helpers.Docking
{
  // One row (or column, for side docks) of a bar dock control, in placing order.
  public class DockRow : IEnumerable
  {
    readonly List<DockRowObject> objects = new List<DockRowObject>();

    public int Count => objects.Count;

    public DockRowObject this[int index] => objects[index];

    internal void Add(DockRowObject item)
    {
      objects.Add(item);
    }

    public IEnumerator GetEnumerator() => objects.GetEnumerator();
  }
}
