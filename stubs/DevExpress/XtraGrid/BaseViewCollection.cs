// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
  // The views of one grid control.
  public class BaseViewCollection : IEnumerable<BaseView>
  {
    private readonly GridControl grid;

    public BaseViewCollection(GridControl grid) { this.grid = grid; }

    public int Count { get { return grid.ViewList.Count; } }
    public BaseView this[int index] { get { return grid.ViewList[index]; } }
    public bool Contains(BaseView view) { return grid.ViewList.Contains(view); }

    public void Add(BaseView view)
    {
      if (view == null || Contains(view)) return;
      grid.ViewList.Add(view);
      grid.OnViewAdded(view);
    }

    public void AddRange(BaseView[] views) { foreach (BaseView v in views) Add(v); }
    public void Remove(BaseView view) { grid.ViewList.Remove(view); }
    public IEnumerator<BaseView> GetEnumerator() { return grid.ViewList.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}
