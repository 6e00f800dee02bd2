// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // The dock controls of a manager; one added without a Dock takes the next edge in the order top,
  // bottom, left, right.
  public class BarDockControls : IEnumerable
  {
    static readonly DockStyle[] order = { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right };
    readonly BarManager manager;
    readonly List<BarDockControl> list = new List<BarDockControl>();

    internal BarDockControls(BarManager manager)
    {
      this.manager = manager;
    }

    public int Count => list.Count;

    public BarDockControl this[int index] => list[index];

    // The dock control of an edge; a missing one is made in the manager's form.
    public BarDockControl this[BarDockStyle style]
    {
      get
      {
        DockStyle dock = ToDock(style);
        BarDockControl found = list.Find(c => c.Dock == dock);
        if (found == null && manager.Form != null && dock != DockStyle.None)
        {
          found = new BarDockControl { Dock = dock };
          Add(found);
          manager.Form.Controls.Add(found);
        }
        return found;
      }
    }

    public void Add(BarDockControl control)
    {
      if (list.Contains(control))
        return;
      if (control.Dock == DockStyle.None && list.Count < order.Length)
        control.Dock = order[list.Count];
      list.Add(control);
      control.Manager = manager;
      if (control.Parent != null)
        manager.OrderDockControls(control.Parent);
      manager.UpdateDocking();
    }

    internal static DockStyle ToDock(BarDockStyle style)
    {
      switch (style)
      {
        case BarDockStyle.Top: return DockStyle.Top;
        case BarDockStyle.Bottom: return DockStyle.Bottom;
        case BarDockStyle.Left: return DockStyle.Left;
        case BarDockStyle.Right: return DockStyle.Right;
        default: return DockStyle.None;
      }
    }

    public IEnumerator GetEnumerator() => list.ToArray().GetEnumerator();
  }
}
