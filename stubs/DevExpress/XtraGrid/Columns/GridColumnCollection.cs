// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
  public class GridColumnCollection : IEnumerable<GridColumn>
  {
    private readonly List<GridColumn> items = new List<GridColumn>();
    private readonly ColumnView view;

    public GridColumnCollection(ColumnView view) { this.view = view; }

    public int Count { get { return items.Count; } }
    /// <summary>
    /// An index out of range gives null in this stub, unlike DevExpress, which throws.
    /// </summary>
    public GridColumn this[int index] { get { return index >= 0 && index < items.Count ? items[index] : null; } }

    public GridColumn this[string fieldName]
    {
      get
      {
        foreach (GridColumn c in items) if (c.FieldName == fieldName) return c;
        return ColumnByName(fieldName);
      }
    }

    public GridColumn ColumnByName(string name)
    {
      foreach (GridColumn c in items) if (c.Name == name) return c;
      return null;
    }

    public GridColumn ColumnByFieldName(string fieldName)
    {
      foreach (GridColumn c in items) if (c.FieldName == fieldName) return c;
      return null;
    }

    public int IndexOf(GridColumn column) { return items.IndexOf(column); }
    public bool Contains(GridColumn column) { return items.Contains(column); }

    public GridColumn Add()
    {
      GridColumn c = new GridColumn();
      Add(c);
      return c;
    }

    public GridColumn AddField(string fieldName)
    {
      GridColumn c = new GridColumn();
      c.FieldName = fieldName;
      c.Name = "col" + fieldName;
      Add(c);
      return c;
    }

    public void Add(GridColumn column)
    {
      if (column == null || items.Contains(column)) return;
      if (column.view != null && column.view != view) column.view.Columns.Remove(column);
      int vi = column.VisibleIndex;
      column.view = view;
      column.SetVisibleState(-1);
      items.Add(column);
      view.OnColumnAdded(column, vi);
    }

    public void AddRange(GridColumn[] columns)
    {
      view.BeginUpdate();
      try { foreach (GridColumn c in columns) Add(c); }
      finally { view.EndUpdate(); }
    }

    public void Remove(GridColumn column)
    {
      if (!items.Remove(column)) return;
      if (column.Visible) view.SetColumnVisibleIndex(column, -1);
      column.view = null;
      view.OnColumnRemoved(column);
    }

    public void Clear()
    {
      view.BeginUpdate();
      try { while (items.Count > 0) Remove(items[items.Count - 1]); }
      finally { view.EndUpdate(); }
    }

    internal void Move(GridColumn column, int index)
    {
      if (!items.Remove(column)) return;
      items.Insert(Math.Max(0, Math.Min(index, items.Count)), column);
      view.OnColumnChanged(column, false);
    }

    public IEnumerator<GridColumn> GetEnumerator() { return items.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
  }
}
