// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.ComponentModel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
  // A column of a view: binds FieldName of the rows, and holds its place, width, sort, group,
  // filter and in-place editor.
  public class GridColumn : Component
  {
    public int width = 75;
    private bool visible;
    private int visibleIndex = -1;
    private string fieldName = string.Empty;
    private string caption;
    private string name = string.Empty;
    private RepositoryItem columnEdit;
    private RepositoryItem defaultEdit;
    private ColumnSortOrder sortOrder = ColumnSortOrder.None;
    private int groupIndex = -1;
    private int sortIndex = -1;
    private ColumnFilterInfo filterInfo = ColumnFilterInfo.Empty;
    internal ColumnView view;

    public GridColumn()
    {
      OptionsColumn = new OptionsColumn();
      OptionsFilter = new OptionsColumnFilter();
      AppearanceCell = new AppearanceObjectEx();
      AppearanceHeader = new AppearanceObjectEx();
    }

    public ColumnView View { get { return view; } }
    public OptionsColumn OptionsColumn { get; private set; }
    public OptionsColumnFilter OptionsFilter { get; private set; }
    public AppearanceObjectEx AppearanceCell { get; private set; }
    public AppearanceObjectEx AppearanceHeader { get; private set; }
    public ColumnSortMode SortMode { get; set; }
    public object Tag { get; set; }

    public string Name { get { return name; } set { name = value ?? string.Empty; } }
    public string FieldName { get { return fieldName; } set { fieldName = value ?? string.Empty; defaultEdit = null; Changed(true); } }
    public string Caption { get { return caption ?? fieldName; } set { caption = value; Changed(false); } }
    public string GetCaption() { return Caption; }

    public int Width { get { return width; } set { width = Math.Max(value, 1); Changed(false); } }
    public int VisibleWidth { get { return visible ? width : 0; } }
    public int MinWidth { get; set; }
    public int MaxWidth { get; set; }

    public int AbsoluteIndex
    {
      get { return view == null ? -1 : view.Columns.IndexOf(this); }
      set { if (view != null) view.Columns.Move(this, value); }
    }

    public int ColumnHandle { get { return view == null ? -1 : view.DataController.GetColumnHandle(fieldName); } }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible == value) return;
        if (view != null) view.SetColumnVisibleIndex(this, value ? int.MaxValue : -1);
        else { visible = value; visibleIndex = value ? Math.Max(visibleIndex, 0) : -1; }
      }
    }

    public int VisibleIndex
    {
      get { return visibleIndex; }
      set
      {
        if (view != null) view.SetColumnVisibleIndex(this, value);
        else { visibleIndex = value < 0 ? -1 : value; visible = value >= 0; }
      }
    }

    internal void SetVisibleState(int index)
    {
      visibleIndex = index;
      visible = index >= 0;
    }

    public RepositoryItem ColumnEdit { get { return columnEdit; } set { columnEdit = value; Changed(false); } }

    // The editor used for the cells: ColumnEdit, or one chosen from the field's type.
    public RepositoryItem RealColumnEdit
    {
      get
      {
        if (columnEdit != null) return columnEdit;
        if (defaultEdit == null)
        {
          // This stub picks only a check editor for bool and a text editor for every other type.
          // DevExpress also chooses other editors by type, such as a date editor for DateTime.
          Type t = ColumnType;
          t = Nullable.GetUnderlyingType(t) ?? t;
          if (t == typeof(bool)) defaultEdit = new RepositoryItemCheckEdit();
          else defaultEdit = new RepositoryItemTextEdit();
        }
        return defaultEdit;
      }
    }

    public Type ColumnType
    {
      get
      {
        int h = ColumnHandle;
        return h < 0 ? typeof(object) : view.DataController.Columns[h].Type;
      }
    }

    public ColumnSortOrder SortOrder
    {
      get { return sortOrder; }
      set
      {
        if (sortOrder == value) return;
        sortOrder = value;
        if (value == ColumnSortOrder.None) sortIndex = -1;
        else if (sortIndex < 0 && view != null) sortIndex = view.GetSortedColumns().Count;
        else if (sortIndex < 0) sortIndex = 0;
        Changed(true);
      }
    }

    public int SortIndex
    {
      get { return sortIndex; }
      set
      {
        sortIndex = value;
        if (value < 0) sortOrder = ColumnSortOrder.None;
        else if (sortOrder == ColumnSortOrder.None) sortOrder = ColumnSortOrder.Ascending;
        Changed(true);
      }
    }

    public int GroupIndex
    {
      get { return groupIndex; }
      set
      {
        if (groupIndex == value) return;
        groupIndex = value;
        if (value >= 0 && sortOrder == ColumnSortOrder.None) sortOrder = ColumnSortOrder.Ascending;
        if (view != null) view.OnColumnGroupChanged(this);
      }
    }

    public ColumnFilterInfo FilterInfo
    {
      get { return filterInfo; }
      set { filterInfo = value ?? ColumnFilterInfo.Empty; Changed(true); }
    }

    public void ClearFilter() { FilterInfo = ColumnFilterInfo.Empty; }

    private void Changed(bool data)
    {
      if (view != null) view.OnColumnChanged(this, data);
    }

    public override string ToString() { return Caption; }
  }
}
