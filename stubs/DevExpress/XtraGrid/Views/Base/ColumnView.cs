// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraGrid.FilterEditor;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
  // A view of rows and columns: data binding, focus, selection, sorting, filtering and in-place
  // editing. Its rows are drawn by the grid control's cell area.
  public abstract class ColumnView : BaseView
  {
    private readonly GridDataController dataController;
    private int focusedRowHandle = GridControl.InvalidRowHandle;
    private GridColumn focusedColumn;
    private string activeFilterString = string.Empty;
    private bool activeFilterEnabled = true;
    private BaseEdit activeEditor;
    private int editingRowHandle = GridControl.InvalidRowHandle;
    private GridColumn editingColumn;
    private int selectionAnchor = GridControl.InvalidRowHandle;
    private readonly List<KeyValuePair<int, GridColumn>> selectedCells = new List<KeyValuePair<int, GridColumn>>();
    private readonly ColumnViewOptionsBehavior optionsBehavior;
    private readonly ColumnViewOptionsView optionsView;
    private readonly ColumnViewOptionsSelection optionsSelection;

    protected ColumnView()
    {
      dataController = new GridDataController(this);
      dataController.VisibleRowCountChanged += (s, e) => OnDataController_VisibleRowCountChanged(s, e);
      dataController.ListChanged += (s, e) => OnDataController_ListChanged(s, e);
      Columns = new GridColumnCollection(this);
      optionsBehavior = CreateOptionsBehavior();
      optionsView = CreateOptionsView();
      optionsSelection = CreateOptionsSelection();
      OptionsFilter = new ColumnViewOptionsFilter();
    }

    protected virtual ColumnViewOptionsBehavior CreateOptionsBehavior() { return new ColumnViewOptionsBehavior(this); }
    protected virtual ColumnViewOptionsView CreateOptionsView() { return new ColumnViewOptionsView(this); }
    protected virtual ColumnViewOptionsSelection CreateOptionsSelection() { return new ColumnViewOptionsSelection(this); }

    public GridColumnCollection Columns { get; private set; }
    public GridDataController DataController { get { return dataController; } }
    protected GridDataController DataControllerCore { get { return dataController; } }
    public ColumnViewOptionsBehavior OptionsBehavior { get { return optionsBehavior; } }
    public ColumnViewOptionsView OptionsView { get { return optionsView; } }
    public ColumnViewOptionsSelection OptionsSelection { get { return optionsSelection; } }
    public ColumnViewOptionsFilter OptionsFilter { get; private set; }
    public bool Editable { get { return optionsBehavior.Editable && !optionsBehavior.ReadOnly; } }

    public List<GridColumn> VisibleColumns
    {
      get
      {
        List<GridColumn> list = new List<GridColumn>();
        foreach (GridColumn c in Columns) if (c.Visible) list.Add(c);
        list.Sort((a, b) => a.VisibleIndex != b.VisibleIndex ? a.VisibleIndex.CompareTo(b.VisibleIndex) : Columns.IndexOf(a).CompareTo(Columns.IndexOf(b)));
        return list;
      }
    }

    #region events
    public event FocusedRowChangedEventHandler FocusedRowChanged;
    public event FocusedColumnChangedEventHandler FocusedColumnChanged;
    public event SelectionChangedEventHandler SelectionChanged;
    public event CancelEventHandler ShowingEditor;
    public event EventHandler ShownEditor;
    public event EventHandler HiddenEditor;
    public event CellValueChangedEventHandler CellValueChanged;
    public event InvalidValueExceptionEventHandler InvalidValueException;
    public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
    public event CustomColumnSortEventHandler CustomColumnSort;
    public event EventHandler ColumnFilterChanged;
    #endregion

    #region data
    protected override void OnGridControlChanged()
    {
      dataController.SetDataSource(GridControl == null ? null : GridControl.DataSource);
      if (GridControl != null) InitializeDataParameters();
    }

    // The view was given its grid and data: a derived view hooks what it needs of the grid here.
    protected virtual void InitializeDataParameters() { }

    internal void SetDataSource(object source) { dataController.SetDataSource(source); }

    public override int RowCount { get { return dataController.VisibleCount; } }
    public override int DataRowCount { get { return dataController.VisibleListSourceRowCount; } }

    public virtual void PopulateColumns() { PopulateColumns(dataController.DataSource); }

    public void PopulateColumns(object dataSource)
    {
      if (dataSource != dataController.DataSource) dataController.SetDataSource(dataSource);
      BeginUpdate();
      try
      {
        Columns.Clear();
        foreach (DataColumnInfo info in dataController.Columns)
        {
          GridColumn c = new GridColumn();
          c.FieldName = info.Name;
          c.Name = "col" + info.Name;
          c.Caption = info.Caption;
          c.VisibleIndex = Columns.Count;
          Columns.Add(c);
        }
      }
      finally { EndUpdate(); }
    }

    public override void RefreshData() { dataController.Refresh(); }

    public bool IsValidRowHandle(int rowHandle) { return dataController.IsValidRowHandle(rowHandle); }
    public virtual bool IsDataRow(int rowHandle) { return rowHandle >= 0 && rowHandle < DataRowCount; }
    public int GetVisibleRowHandle(int visibleIndex) { return dataController.GetVisibleRowHandle(visibleIndex); }
    public int GetVisibleIndex(int rowHandle) { return dataController.GetVisibleIndex(rowHandle); }
    public int GetRowHandle(int listSourceRowIndex) { int h = dataController.GetControllerRow(listSourceRowIndex); return h < 0 ? GridControl.InvalidRowHandle : h; }
    public int GetDataSourceRowIndex(int rowHandle) { return dataController.GetListSourceRowIndex(rowHandle); }
    public object GetRow(int rowHandle) { return dataController.GetListSourceRow(dataController.GetListSourceRowIndex(rowHandle)); }
    public object GetFocusedRow() { return GetRow(focusedRowHandle); }

    public DataRow GetDataRow(int rowHandle)
    {
      DataRowView v = GetRow(rowHandle) as DataRowView;
      return v == null ? null : v.Row;
    }

    public DataRow GetFocusedDataRow() { return GetDataRow(focusedRowHandle); }

    internal object GetListSourceRowCellValue(int listSourceRow, GridColumn column)
    {
      return dataController.GetRowValue(listSourceRow, column.ColumnHandle);
    }

    public virtual object GetRowCellValue(int rowHandle, GridColumn column)
    {
      if (column == null) return null;
      if (rowHandle < 0)
      {
        GroupRowInfo g = dataController.GetGroup(rowHandle);
        return g != null && g.Column == column ? g.GroupValue : null;
      }
      return dataController.GetRowValue(dataController.GetListSourceRowIndex(rowHandle), column.ColumnHandle);
    }

    public object GetRowCellValue(int rowHandle, string fieldName) { return GetRowCellValue(rowHandle, Columns[fieldName] ?? TempColumn(fieldName)); }

    private GridColumn TempColumn(string fieldName)
    {
      int h = dataController.GetColumnHandle(fieldName);
      return h < 0 ? null : new GridColumnProxy(this, fieldName);
    }

    private sealed class GridColumnProxy : GridColumn
    {
      public GridColumnProxy(ColumnView view, string fieldName) { FieldName = fieldName; this.view = view; }
    }

    public object GetFocusedRowCellValue(GridColumn column) { return GetRowCellValue(focusedRowHandle, column); }
    public object GetFocusedRowCellValue(string fieldName) { return GetRowCellValue(focusedRowHandle, fieldName); }

    public virtual void SetRowCellValue(int rowHandle, GridColumn column, object value)
    {
      if (column == null || !IsDataRow(rowHandle)) return;
      int listRow = dataController.GetListSourceRowIndex(rowHandle);
      dataController.SetRowValue(listRow, column.ColumnHandle, value);
      if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs(rowHandle, column, value));
      Invalidate();
    }

    public void SetRowCellValue(int rowHandle, string fieldName, object value) { SetRowCellValue(rowHandle, Columns[fieldName] ?? TempColumn(fieldName), value); }
    public void SetFocusedRowCellValue(GridColumn column, object value) { SetRowCellValue(focusedRowHandle, column, value); }
    public void SetFocusedRowCellValue(string fieldName, object value) { SetRowCellValue(focusedRowHandle, fieldName, value); }

    // Adds a row to the bound list and focuses it.
    public virtual void AddNewRow()
    {
      if (!UpdateCurrentRow()) return;
      // This stub adds the row through IBindingList.AddNew and then focuses its ordinary row
      // handle. DevExpress instead focuses the new item row, whose handle is
      // GridControl.NewItemRowHandle until the row is posted.
      IBindingList list = dataController.ListSource as IBindingList;
      if (list == null || !list.AllowNew) return;
      object row = list.AddNew();
      dataController.Refresh();
      int h = GetRowHandle(dataController.ListSource.IndexOf(row));
      if (h != GridControl.InvalidRowHandle) FocusedRowHandle = h;
      Invalidate();
    }

    // Sets the focused cell: the open editor's value when one is open, else the cell itself.
    public void SetFocusedValue(object value)
    {
      if (activeEditor != null) EditingValue = value;
      else SetRowCellValue(focusedRowHandle, focusedColumn, value);
    }

    // The current row's edit is committed; false when the active editor holds an invalid value.
    public virtual bool UpdateCurrentRow()
    {
      if (!PostEditor()) return false;
      // No ValidateRow event is raised here, so a row is never rejected. DevExpress raises
      // ValidateRow before ending the edit and returns false when a handler marks the row invalid.
      IEditableObject eo = GetRow(focusedRowHandle) as IEditableObject;
      if (eo != null) eo.EndEdit();
      return true;
    }

    public virtual string GetRowCellDisplayText(int rowHandle, GridColumn column)
    {
      if (column == null) return string.Empty;
      object value = GetRowCellValue(rowHandle, column);
      RepositoryItem item = GetRowCellRepositoryItem(rowHandle, column);
      BaseEditViewInfo bev = item == null ? null : item.CreateViewInfo();
      string text = GetRowCellDisplayTextCore(rowHandle, column, bev, value);
      CustomColumnDisplayTextEventArgs e = new CustomColumnDisplayTextEventArgs(column, value, text, rowHandle, dataController.GetListSourceRowIndex(rowHandle));
      RaiseCustomColumnDisplayText(e);
      return e.DisplayText ?? string.Empty;
    }

    public string GetFocusedDisplayText() { return GetRowCellDisplayText(focusedRowHandle, focusedColumn); }
    public string GetFocusedRowCellDisplayText(GridColumn column) { return GetRowCellDisplayText(focusedRowHandle, column); }

    protected virtual string GetRowCellDisplayTextCore(int rowHandle, GridColumn column, BaseEditViewInfo bev, object value)
    {
      if (value == null || value is DBNull) return string.Empty;
      if (bev != null && bev.Item != null) return bev.Item.GetDisplayText(value);
      return value.ToString();
    }

    protected internal virtual void RaiseCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e)
    {
      if (CustomColumnDisplayText != null) CustomColumnDisplayText(this, e);
    }

    // The editor used for one cell; grid views let a handler choose it per row.
    protected internal virtual RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column)
    {
      return column == null ? null : column.RealColumnEdit;
    }

    // Display text for a list row, used when a column sorts by display text.
    public bool RequireDisplayText(DataColumnInfo info)
    {
      foreach (GridColumn c in Columns)
        if (c.FieldName == info.Name && c.SortMode == ColumnSortMode.DisplayText) return true;
      return false;
    }

    public string GetDisplayText(int listSourceRow, DataColumnInfo info, object value)
    {
      GridColumn c = Columns[info.Name];
      if (c == null) return value == null ? string.Empty : value.ToString();
      int handle = dataController.GetControllerRow(listSourceRow);
      RepositoryItem item = c.RealColumnEdit;
      string text = GetRowCellDisplayTextCore(handle, c, item.CreateViewInfo(), value);
      CustomColumnDisplayTextEventArgs e = new CustomColumnDisplayTextEventArgs(c, value, text, handle, listSourceRow);
      RaiseCustomColumnDisplayText(e);
      return e.DisplayText;
    }
    #endregion

    #region columns
    internal void OnColumnAdded(GridColumn column, int visibleIndex)
    {
      if (visibleIndex >= 0) SetColumnVisibleIndex(column, visibleIndex);
      OnColumnChanged(column, true);
    }

    internal void OnColumnRemoved(GridColumn column)
    {
      if (focusedColumn == column) focusedColumn = null;
      OnColumnChanged(column, true);
    }

    // Places a column at a visible position (int.MaxValue appends, -1 hides), renumbering the rest.
    internal void SetColumnVisibleIndex(GridColumn column, int index)
    {
      List<GridColumn> visible = VisibleColumns;
      visible.Remove(column);
      if (index >= 0) visible.Insert(Math.Min(index, visible.Count), column);
      else column.SetVisibleState(-1);
      for (int i = 0; i < visible.Count; i++) visible[i].SetVisibleState(i);
      if (index < 0 && focusedColumn == column) focusedColumn = null;
      LayoutChanged();
    }

    internal virtual void OnColumnChanged(GridColumn column, bool data)
    {
      if (data) dataController.Refresh();
      else LayoutChanged();
    }

    internal virtual void OnColumnGroupChanged(GridColumn column) { dataController.Refresh(); }

    internal List<GridColumn> GetSortedColumns()
    {
      List<GridColumn> list = new List<GridColumn>();
      foreach (GridColumn c in Columns) if (c.SortOrder != ColumnSortOrder.None) list.Add(c);
      list.Sort((a, b) => a.SortIndex.CompareTo(b.SortIndex));
      return list;
    }

    internal virtual List<GridColumn> GetGroupedColumns() { return new List<GridColumn>(); }

    public virtual bool CanResizeColumn(GridColumn column) { return column != null && column.OptionsColumn.AllowSize && !column.OptionsColumn.FixedWidth; }
    #endregion

    #region sorting
    public virtual void ClearSorting()
    {
      BeginDataUpdate();
      try { foreach (GridColumn c in Columns) if (c.GroupIndex < 0) c.SortOrder = ColumnSortOrder.None; }
      finally { EndDataUpdate(); }
    }

    public virtual bool CanSortColumn(GridColumn column)
    {
      return column != null && column.OptionsColumn.AllowSort && column.ColumnHandle >= 0;
    }

    protected virtual void OnBeforeMouseSortColumn() { }

    // A header click: ascending, descending, then back; Shift and Ctrl keep the other sorted columns.
    protected internal virtual void DoMouseSortColumn(GridColumn column, Keys key)
    {
      if (!CanSortColumn(column) || !UpdateCurrentRow()) return;
      BeginDataUpdate();
      try
      {
        ColumnSortOrder so = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
        if (key == Keys.Control && column.SortOrder != ColumnSortOrder.None) so = ColumnSortOrder.None;
        if (key != Keys.Shift && key != Keys.Control && column.GroupIndex < 0) ClearSorting();
        OnBeforeMouseSortColumn();
        column.SortOrder = so;
      }
      finally { EndDataUpdateCore(true); }
    }

    internal int CompareRows(GridColumn column, int listRow1, int listRow2)
    {
      object v1 = GetListSourceRowCellValue(listRow1, column), v2 = GetListSourceRowCellValue(listRow2, column);
      if (column.SortMode == ColumnSortMode.Custom && CustomColumnSort != null)
      {
        CustomColumnSortEventArgs e = new CustomColumnSortEventArgs(column, v1, v2, dataController.GetListSourceRow(listRow1),
          dataController.GetListSourceRow(listRow2), listRow1, listRow2, column.SortOrder);
        CustomColumnSort(this, e);
        if (e.Handled) return e.Result;
      }
      if (column.SortMode == ColumnSortMode.DisplayText)
      {
        DataColumnInfo info = dataController.Columns[column.ColumnHandle];
        return string.Compare(GetDisplayText(listRow1, info, v1), GetDisplayText(listRow2, info, v2), StringComparison.CurrentCulture);
      }
      if (v1 is DBNull) v1 = null;
      if (v2 is DBNull) v2 = null;
      if (v1 == null || v2 == null) return v1 == null ? (v2 == null ? 0 : -1) : 1;
      try { return Comparer.Default.Compare(v1, v2); }
      catch (ArgumentException) { return string.Compare(v1.ToString(), v2.ToString(), StringComparison.CurrentCulture); }
    }
    #endregion

    #region filtering
    public string ActiveFilterString
    {
      get { return activeFilterString; }
      set { activeFilterString = value ?? string.Empty; OnFilterChanged(); }
    }

    public bool ActiveFilterEnabled
    {
      get { return activeFilterEnabled; }
      set { activeFilterEnabled = value; OnFilterChanged(); }
    }

    public void ClearColumnsFilter()
    {
      BeginDataUpdate();
      try { foreach (GridColumn c in Columns) c.ClearFilter(); activeFilterString = string.Empty; }
      finally { EndDataUpdate(); }
    }

    protected virtual void OnFilterChanged()
    {
      dataController.Refresh();
      if (ColumnFilterChanged != null) ColumnFilterChanged(this, EventArgs.Empty);
    }

    // The view filter and the column filters joined with AND.
    internal string GetFilterExpression()
    {
      if (!activeFilterEnabled) return string.Empty;
      List<string> parts = new List<string>();
      if (activeFilterString.Length > 0) parts.Add(activeFilterString);
      foreach (GridColumn c in Columns) if (!c.FilterInfo.IsEmpty) parts.Add(c.FilterInfo.FilterString);
      if (parts.Count == 1) return parts[0];
      return parts.Count == 0 ? string.Empty : "(" + string.Join(") AND (", parts.ToArray()) + ")";
    }

    protected virtual bool IsRoundDateTime(GridColumn column) { return true; }

    // Distinct values of a column for its filter list, in sorted order.
    protected virtual object[] GetFilterPopupValues(GridColumn column, bool showAll)
    {
      List<object> values = new List<object>();
      int count = showAll ? dataController.ListSourceRowCount : dataController.VisibleListSourceRowCount;
      for (int i = 0; i < count; i++)
      {
        int listRow = showAll ? i : dataController.VisibleListSourceRows.GetRow(i);
        object v = GetListSourceRowCellValue(listRow, column);
        if (v != null && !(v is DBNull) && !values.Contains(v)) values.Add(v);
      }
      try { values.Sort(Comparer.Default.Compare); } catch (InvalidOperationException) { }
      return values.ToArray();
    }

    public object[] GetColumnFilterValues(GridColumn column, bool showAll) { return GetFilterPopupValues(column, showAll); }

    protected virtual Form CreateFilterBuilderDialog(FilterColumnCollection filterColumns, FilterColumn defaultFilterColumn)
    {
      return new FilterBuilder(filterColumns, GridControl == null ? null : GridControl.MenuManager, LookAndFeel, this, defaultFilterColumn);
    }

    protected virtual FilterCustomDialog CreateCustomFilterDialog(GridColumn column) { return new FilterCustomDialog(column); }

    public virtual void ShowFilterEditor(GridColumn defaultColumn)
    {
      FilterColumnCollection list = new FilterColumnCollection();
      FilterColumn def = null;
      foreach (GridColumn c in Columns)
      {
        if (!c.OptionsFilter.AllowFilter || c.ColumnHandle < 0) continue;
        FilterColumn fc = new FilterColumn(c.FieldName, c.Caption, c.ColumnType, c.RealColumnEdit);
        list.Add(fc);
        if (c == defaultColumn) def = fc;
      }
      using (Form f = CreateFilterBuilderDialog(list, def))
        f.ShowDialog(GridControl);
    }

    public virtual void ShowCustomFilterDialog(GridColumn column)
    {
      using (FilterCustomDialog dlg = CreateCustomFilterDialog(column))
        dlg.ShowDialog(GridControl);
    }
    #endregion

    #region focus
    public virtual int FocusedRowHandle
    {
      get { return focusedRowHandle; }
      set
      {
        if (value == focusedRowHandle) return;
        if (!IsValidRowHandle(value) && value != GridControl.InvalidRowHandle) return;
        if (IsEditing && !PostEditor()) return;
        HideEditor();
        DoChangeFocusedRowInternal(value, true);
      }
    }

    protected virtual void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
    {
      int prev = focusedRowHandle;
      if (prev == newRowHandle) return;
      focusedRowHandle = newRowHandle;
      OnFocusedRowChangedCore(prev);
    }

    protected virtual void OnFocusedRowChangedCore(int prevFocused)
    {
      SyncCurrentCell();
      Invalidate();
      if (FocusedRowChanged != null) FocusedRowChanged(this, new FocusedRowChangedEventArgs(prevFocused, focusedRowHandle));
    }

    public virtual GridColumn FocusedColumn
    {
      get { return focusedColumn; }
      set
      {
        if (value == focusedColumn || (value != null && !value.Visible)) return;
        if (IsEditing && !PostEditor()) return;
        HideEditor();
        GridColumn prev = focusedColumn;
        focusedColumn = value;
        SyncCurrentCell();
        Invalidate();
        if (FocusedColumnChanged != null) FocusedColumnChanged(this, new FocusedColumnChangedEventArgs(prev, value));
      }
    }

    public void MoveFirst() { FocusedRowHandle = GetVisibleRowHandle(0); }
    public void MoveLast() { FocusedRowHandle = GetVisibleRowHandle(RowCount - 1); }
    public void MoveNext() { MoveBy(1); }
    public void MovePrev() { MoveBy(-1); }

    public void MoveBy(int delta)
    {
      int i = GetVisibleIndex(focusedRowHandle) + delta;
      if (i >= 0 && i < RowCount) FocusedRowHandle = GetVisibleRowHandle(i);
    }
    #endregion

    #region selection
    public bool IsMultiSelect { get { return optionsSelection.MultiSelect; } }
    public int SelectedRowsCount { get { return GetSelectedRows().Length; } }

    public virtual int[] GetSelectedRows()
    {
      if (!IsMultiSelect)
        return IsValidRowHandle(focusedRowHandle) ? new int[] { focusedRowHandle } : new int[0];
      List<int> rows = new List<int>(dataController.Selection.Rows);
      foreach (KeyValuePair<int, GridColumn> p in selectedCells) if (!rows.Contains(p.Key)) rows.Add(p.Key);
      return rows.ToArray();
    }

    public virtual bool IsRowSelected(int rowHandle) { return Array.IndexOf(GetSelectedRows(), rowHandle) >= 0; }

    public virtual void SelectRow(int rowHandle)
    {
      if (!IsValidRowHandle(rowHandle) || !IsMultiSelect || dataController.Selection.Rows.Contains(rowHandle)) return;
      dataController.Selection.Rows.Add(rowHandle);
      RaiseSelectionChanged(new SelectionChangedEventArgs(CollectionChangeAction.Add, rowHandle));
    }

    public virtual void UnselectRow(int rowHandle)
    {
      bool removed = dataController.Selection.Rows.Remove(rowHandle) | selectedCells.RemoveAll(p => p.Key == rowHandle) > 0;
      if (removed) RaiseSelectionChanged(new SelectionChangedEventArgs(CollectionChangeAction.Remove, rowHandle));
    }

    public void SelectRange(int startRowHandle, int endRowHandle)
    {
      int a = GetVisibleIndex(startRowHandle), b = GetVisibleIndex(endRowHandle);
      if (a < 0 || b < 0) return;
      for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++) SelectRow(GetVisibleRowHandle(i));
    }

    public virtual void ClearSelection()
    {
      if (dataController.Selection.Count == 0 && selectedCells.Count == 0) return;
      dataController.Selection.Rows.Clear();
      selectedCells.Clear();
      RaiseSelectionChanged(new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
    }

    public virtual void SelectAll()
    {
      if (!IsMultiSelect) return;
      dataController.Selection.Rows.Clear();
      for (int i = 0; i < RowCount; i++) dataController.Selection.Rows.Add(GetVisibleRowHandle(i));
      RaiseSelectionChanged(new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));
    }

    internal void SelectCellCore(int rowHandle, GridColumn column)
    {
      if (!IsValidRowHandle(rowHandle) || !IsMultiSelect || IsCellSelectedCore(rowHandle, column)) return;
      selectedCells.Add(new KeyValuePair<int, GridColumn>(rowHandle, column));
      RaiseSelectionChanged(new SelectionChangedEventArgs(CollectionChangeAction.Add, rowHandle));
    }

    internal bool IsCellSelectedCore(int rowHandle, GridColumn column)
    {
      if (dataController.Selection.Rows.Contains(rowHandle)) return true;
      foreach (KeyValuePair<int, GridColumn> p in selectedCells) if (p.Key == rowHandle && (p.Value == column || column == null)) return true;
      return false;
    }

    protected virtual void RaiseSelectionChanged(SelectionChangedEventArgs e)
    {
      Invalidate();
      if (SelectionChanged != null) SelectionChanged(this, e);
    }

    // Mouse or keyboard moved the focus: Ctrl toggles, Shift extends, otherwise only the new row stays selected.
    internal virtual void UpdateSelectionOnFocus(int rowHandle, GridColumn column, Keys modifiers, bool byMouse)
    {
      if (!IsMultiSelect) { Invalidate(); return; }
      bool cells = IsCellSelectMode && column != null;
      if ((modifiers & Keys.Control) != 0 && byMouse)
      {
        if (cells ? IsCellSelectedCore(rowHandle, column) : dataController.Selection.Rows.Contains(rowHandle)) UnselectRow(rowHandle);
        else if (cells) SelectCellCore(rowHandle, column); else SelectRow(rowHandle);
        selectionAnchor = rowHandle;
        return;
      }
      if ((modifiers & Keys.Shift) != 0 && IsValidRowHandle(selectionAnchor))
      {
        dataController.Selection.Rows.Clear();
        selectedCells.Clear();
        SelectRange(selectionAnchor, rowHandle);
        return;
      }
      dataController.Selection.Rows.Clear();
      selectedCells.Clear();
      selectionAnchor = rowHandle;
      if (cells) SelectCellCore(rowHandle, column); else SelectRow(rowHandle);
      RaiseSelectionChanged(new SelectionChangedEventArgs(CollectionChangeAction.Refresh, rowHandle));
    }

    internal virtual bool IsCellSelectMode { get { return false; } }
    #endregion

    #region editing
    public BaseEdit ActiveEditor { get { return activeEditor; } }
    public bool IsEditing { get { return activeEditor != null; } }
    public object EditingValue { get { return activeEditor == null ? null : activeEditor.EditValue; } set { if (activeEditor != null) activeEditor.EditValue = value; } }
    internal int EditingRowHandle { get { return editingRowHandle; } }
    internal GridColumn EditingColumn { get { return editingColumn; } }

    protected virtual bool CanShowEditor(GridColumn column)
    {
      return Editable && column != null && column.OptionsColumn.AllowEdit && column.OptionsColumn.AllowFocus
        && !column.OptionsColumn.ReadOnly && column.ColumnHandle >= 0 && IsDataRow(focusedRowHandle);
    }

    // Opens the cell's editor over the focused cell.
    public virtual void ShowEditor()
    {
      if (IsEditing || !IsVisible || !CanShowEditor(focusedColumn)) return;
      CancelEventArgs ce = new CancelEventArgs();
      if (ShowingEditor != null) ShowingEditor(this, ce);
      if (ce.Cancel) return;
      Rectangle bounds = GridControl.GetCellBounds(this, focusedRowHandle, focusedColumn);
      if (bounds.IsEmpty) return;
      RepositoryItem item = GetRowCellRepositoryItem(focusedRowHandle, focusedColumn);
      if (item == null) return;
      BaseEdit editor = item.CreateEditor();
      editor.EditValue = GetRowCellValue(focusedRowHandle, focusedColumn);
      editor.Bounds = bounds;
      editingRowHandle = focusedRowHandle;
      editingColumn = focusedColumn;
      activeEditor = editor;
      editor.EditValueChanging += OnActiveEditor_ValueChanging;
      editor.EditValueChanged += OnActiveEditor_ValueChanged;
      editor.KeyDown += OnActiveEditor_KeyDown;
      editor.Leave += OnActiveEditor_Leave;
      GridControl.Cells.Controls.Add(editor);
      editor.Focus();
      RaiseShownEditor();
    }

    protected virtual void RaiseShownEditor() { if (ShownEditor != null) ShownEditor(this, EventArgs.Empty); }

    protected virtual void OnActiveEditor_ValueChanging(object sender, ChangingEventArgs e) { }
    protected virtual void OnActiveEditor_ValueChanged(object sender, EventArgs e) { }

    private void OnActiveEditor_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape) { HideEditor(); Focus(); e.Handled = true; }
      else if (e.KeyCode == Keys.Enter && !(sender is MemoEdit)) { CloseEditor(); Focus(); e.Handled = true; }
    }

    private void OnActiveEditor_Leave(object sender, EventArgs e)
    {
      if (activeEditor == sender && GridControl != null && !GridControl.GridDisposing) GridControl.Cells.BeginInvoke(new MethodInvoker(() => { if (activeEditor == sender && !activeEditor.ContainsFocus) CloseEditor(); }));
    }

    // Writes the editor's value into the cell; false when the value is rejected.
    public virtual bool PostEditor()
    {
      if (activeEditor == null) return true;
      object value = activeEditor.EditValue;
      object old = GetRowCellValue(editingRowHandle, editingColumn);
      if (Equals(value, old) || (value == null && old is DBNull)) return true;
      try
      {
        // The value is written without raising ValidatingEditor, so only an exception from the
        // data source can reject it. DevExpress raises ValidatingEditor first and lets a handler
        // refuse the value.
        SetRowCellValue(editingRowHandle, editingColumn, value);
        return true;
      }
      catch (Exception ex)
      {
        InvalidValueExceptionEventArgs e = new InvalidValueExceptionEventArgs(ex.Message, ex, value);
        RaiseInvalidValueException(e);
        return false;
      }
    }

    protected internal virtual void RaiseInvalidValueException(InvalidValueExceptionEventArgs e)
    {
      // Here any subscribed handler suppresses the message box. DevExpress raises the event and
      // then acts on the handler's ExceptionMode, which shows the error by default.
      if (InvalidValueException != null) InvalidValueException(this, e);
      else if (GridControl != null) MessageBox.Show(GridControl, e.ErrorText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public virtual void CloseEditor()
    {
      if (activeEditor == null) return;
      if (PostEditor()) HideEditor();
    }

    public virtual void HideEditor()
    {
      BaseEdit editor = activeEditor;
      if (editor == null) return;
      activeEditor = null;
      editingRowHandle = GridControl.InvalidRowHandle;
      editingColumn = null;
      editor.EditValueChanging -= OnActiveEditor_ValueChanging;
      editor.EditValueChanged -= OnActiveEditor_ValueChanged;
      editor.KeyDown -= OnActiveEditor_KeyDown;
      editor.Leave -= OnActiveEditor_Leave;
      if (editor.Parent != null) editor.Parent.Controls.Remove(editor);
      editor.Dispose();
      Invalidate();
      if (HiddenEditor != null) HiddenEditor(this, EventArgs.Empty);
    }
    #endregion

    #region data controller notifications
    protected virtual void OnDataController_VisibleRowCountChanged(object sender, EventArgs e) { }
    protected virtual void OnDataController_ListChanged(object sender, ListChangedEventArgs e) { }

    // Called after rows were filtered, sorted or grouped again.
    internal virtual void OnDataRefreshed()
    {
      if (IsEditing && !IsValidRowHandle(editingRowHandle)) HideEditor();
      if (!IsValidRowHandle(focusedRowHandle))
        DoChangeFocusedRowInternal(RowCount > 0 ? GetVisibleRowHandle(0) : GridControl.InvalidRowHandle, false);
      if (focusedColumn == null || !focusedColumn.Visible)
      {
        List<GridColumn> vc = VisibleColumns;
        focusedColumn = vc.Count > 0 ? vc[0] : null;
      }
      LayoutChanged();
    }

    protected override void OnEndDataUpdate()
    {
      if (!IsDataUpdateLocked && dataController.IsDirty) dataController.Refresh();
    }

    protected override void OnBeginDataUpdate() { }

    public override void BeginDataUpdate()
    {
      dataController.BeginUpdate();
      base.BeginDataUpdate();
    }

    protected override void EndDataUpdateCore(bool sortOnly)
    {
      dataController.EndUpdate();
      base.EndDataUpdateCore(sortOnly);
    }

    public override void LayoutChanged()
    {
      if (IsVisible && !IsLockUpdate && !IsInitializing) GridControl.Cells.SyncWithView();
    }

    internal void SyncCurrentCell()
    {
      if (IsVisible && !IsLockUpdate) GridControl.Cells.SyncCurrentCell();
    }
    #endregion

    #region drawing and input (used by the grid's cell area)
    internal virtual bool ShowColumnHeadersCore { get { return true; } }
    internal virtual bool ShowIndicatorCore { get { return false; } }
    internal virtual bool ShowVertLinesCore { get { return true; } }
    internal virtual bool RowAutoHeightCore { get { return false; } }
    internal virtual bool AllowColumnMovingCore { get { return false; } }
    internal virtual string GetGroupRowDisplayText(int rowHandle) { return string.Empty; }

    protected internal virtual BaseViewHandler Handler
    {
      get { if (handler == null) handler = new BaseViewHandler(this); return handler; }
    }
    private BaseViewHandler handler;

    internal GraphicsCache CreateCache(Graphics g, Rectangle clip)
    {
      return CreateDrawArgs(new DXPaintEventArgs(g, clip), new GraphicsCache(g)).Cache;
    }

    protected internal virtual ViewDrawArgs CreateDrawArgs(DXPaintEventArgs e, GraphicsCache cache)
    {
      return new ViewDrawArgs(cache, e == null ? Rectangle.Empty : e.ClipRectangle);
    }

    // Colors of one cell: the column's cell appearance, with the selection colors over it.
    protected internal virtual AppearanceObject GetCellAppearance(int rowHandle, GridColumn column, bool selected, bool focusedCell, bool controlFocused)
    {
      AppearanceObject app = new AppearanceObject();
      app.Assign(column.AppearanceCell);
      if (selected)
      {
        app.BackColor = controlFocused ? SystemColors.Highlight : SystemColors.Control;
        app.ForeColor = controlFocused ? SystemColors.HighlightText : SystemColors.ControlText;
      }
      return app;
    }

    internal bool IsCellSelectedForPaint(int rowHandle, GridColumn column)
    {
      return IsMultiSelect ? IsCellSelectedCore(rowHandle, IsCellSelectMode ? column : null) : rowHandle == focusedRowHandle;
    }

    internal virtual void PaintCell(GraphicsCache cache, Rectangle bounds, int rowHandle, GridColumn column, bool controlFocused)
    {
      Graphics g = cache.Graphics;
      bool focusedCell = rowHandle == focusedRowHandle && column == focusedColumn;
      AppearanceObject app = GetCellAppearance(rowHandle, column, IsCellSelectedForPaint(rowHandle, column), focusedCell, controlFocused);
      cache.FillRectangle(app.GetBackColor(), bounds);
      Rectangle r = new Rectangle(bounds.X + 2, bounds.Y + 1, bounds.Width - 5, bounds.Height - 3);
      RepositoryItem item = GetRowCellRepositoryItem(rowHandle, column);
      object value = GetRowCellValue(rowHandle, column);
      if (item is RepositoryItemCheckEdit)
      {
        CheckState st = ((RepositoryItemCheckEdit)item).GetStateByValue(value);
        Rectangle box = new Rectangle(bounds.X + (bounds.Width - 13) / 2, bounds.Y + (bounds.Height - 13) / 2, 13, 13);
        ButtonState bs = ButtonState.Flat | (st == CheckState.Unchecked ? ButtonState.Normal : ButtonState.Checked);
        if (st == CheckState.Indeterminate || item.ReadOnly) bs |= ButtonState.Inactive;
        ControlPaint.DrawCheckBox(g, box, bs);
      }
      else if (value is Image)
      {
        Image img = (Image)value;
        g.DrawImage(img, new Rectangle(bounds.X + 1, bounds.Y + (bounds.Height - Math.Min(img.Height, bounds.Height)) / 2,
          Math.Min(img.Width, bounds.Width - 2), Math.Min(img.Height, bounds.Height)));
      }
      else
      {
        if (item is RepositoryItemButtonEdit && ShowCellButtons(rowHandle, column))
        {
          Rectangle btn = new Rectangle(bounds.Right - 19, bounds.Y + 1, 17, bounds.Height - 3);
          ControlPaint.DrawButton(g, btn, ButtonState.Normal);
          TextRenderer.DrawText(g, "...", SystemFonts.DefaultFont, btn, SystemColors.ControlText);
          r.Width -= 19;
        }
        RowCellCustomDrawEventArgs ce = new RowCellCustomDrawEventArgs(cache, r, app, rowHandle, column, value, GetRowCellDisplayText(rowHandle, column));
        RaiseCustomDrawCell(ce);
        if (!ce.Handled)
          using (StringFormat sf = app.GetStringFormat())
          {
            if (app.TextOptions.WordWrap != WordWrap.Wrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
            sf.LineAlignment = app.TextOptions.WordWrap == WordWrap.Wrap ? StringAlignment.Near : StringAlignment.Center;
            cache.DrawString(ce.DisplayText ?? string.Empty, app.GetFont(), cache.GetSolidBrush(app.GetForeColor()), r, sf);
          }
      }
      Pen line = cache.GetPen(SystemColors.ControlLight);
      g.DrawLine(line, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
      if (ShowVertLinesCore) g.DrawLine(line, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
      if (focusedCell && controlFocused && ShowFocusRect) ControlPaint.DrawFocusRectangle(g, new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1));
    }

    // A text cell is about to be painted (GridView raises CustomDrawCell).
    internal virtual void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) { }

    internal virtual bool ShowFocusRect { get { return true; } }
    internal virtual bool ShowCellButtons(int rowHandle, GridColumn column) { return rowHandle == focusedRowHandle; }

    internal virtual void PaintColumnHeader(GraphicsCache cache, Rectangle bounds, GridColumn column)
    {
      GridColumnInfoArgs info = new GridColumnInfoArgs(column);
      info.Bounds = bounds;
      info.Cache = cache;
      new HeaderObjectPainter().DrawObject(info);
    }

    internal virtual void PaintGroupRow(GraphicsCache cache, Rectangle bounds, int rowHandle, bool controlFocused) { }

    internal virtual void OnColumnHeaderClick(GridColumn column, Keys modifiers)
    {
      if (IsDataUpdateLocked) return;
      DoMouseSortColumn(column, modifiers);
    }

    private bool startEditOnClick, toggleOnClick;

    // Mouse down over the cell area, before its own handling: focus, selection, editor.
    internal virtual void ProcessMouseDown(DXMouseEventArgs e)
    {
      startEditOnClick = toggleOnClick = false;
      BaseHitInfo hit = CalcHitInfo(new Point(e.X, e.Y));
      if (!IsValidRowHandle(hit.RowHandle)) return;
      if (e.Button == MouseButtons.Right && IsRowSelected(hit.RowHandle) && IsMultiSelect) { FocusedRowHandle = hit.RowHandle; return; }
      bool wasFocused = hit.RowHandle == focusedRowHandle && hit.Column != null && hit.Column == focusedColumn;
      FocusedRowHandle = hit.RowHandle;
      if (focusedRowHandle != hit.RowHandle) return;
      if (hit.Column != null && hit.Column.OptionsColumn.AllowFocus) FocusedColumn = hit.Column;
      UpdateSelectionOnFocus(hit.RowHandle, hit.Column, ModifierKeys, true);
      if (e.Button != MouseButtons.Left || hit.Column == null || focusedColumn != hit.Column || !IsDataRow(hit.RowHandle) || ModifierKeys != Keys.None) return;
      bool check = GetRowCellRepositoryItem(hit.RowHandle, hit.Column) is RepositoryItemCheckEdit;
      startEditOnClick = wasFocused || check;
      toggleOnClick = check;
    }

    internal virtual void ProcessMouseDownAfter(DXMouseEventArgs e)
    {
      if (!startEditOnClick) return;
      startEditOnClick = false;
      ShowEditor();
      CheckEdit ce = ActiveEditor as CheckEdit;
      if (ce != null && toggleOnClick) ce.Toggle();
    }

    internal virtual void ProcessDoubleClick(DXMouseEventArgs e) { }

    // Keys the view handles before the cell area moves its current cell.
    internal virtual bool ProcessNavigationKey(KeyEventArgs e) { return false; }

    // Default key handling of a view: editor keys, select all and copy.
    protected internal virtual void ProcessKeyDefault(KeyEventArgs e)
    {
      if (IsEditing) return;
      switch (e.KeyData)
      {
        case Keys.F2:
        case Keys.Enter:
          if (CanShowEditor(focusedColumn)) { ShowEditor(); e.Handled = IsEditing; }
          break;
        case Keys.Control | Keys.A:
          SelectAll(); e.Handled = true;
          break;
        case Keys.Control | Keys.C:
        case Keys.Control | Keys.Insert:
          CopyToClipboard(); e.Handled = true;
          break;
      }
    }

    protected internal virtual void ProcessKeyPressDefault(KeyPressEventArgs e)
    {
      if (IsEditing || !CanShowEditor(focusedColumn) || char.IsControl(e.KeyChar)) return;
      ShowEditor();
      if (ActiveEditor is CheckEdit) { if (e.KeyChar == ' ') ((CheckEdit)ActiveEditor).Toggle(); }
      else if (ActiveEditor is TextEdit)
      {
        TextEdit te = (TextEdit)ActiveEditor;
        te.Text = e.KeyChar.ToString();
        te.SelectionStart = te.Text.Length;
      }
      e.Handled = IsEditing;
    }

    // Copies the selected rows as tab-separated text, headers first.
    public virtual void CopyToClipboard()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      GetHeadersText(sb);
      List<GridColumn> cols = VisibleColumns;
      foreach (int h in GetSelectedRows())
      {
        if (!IsDataRow(h)) continue;
        List<string> cells = new List<string>();
        foreach (GridColumn c in cols) cells.Add(GetRowCellDisplayText(h, c));
        sb.AppendLine(string.Join("\t", cells.ToArray()));
      }
      if (sb.Length > 0) Clipboard.SetText(sb.ToString());
    }

    protected virtual void GetHeadersText(System.Text.StringBuilder sb)
    {
      List<string> caps = new List<string>();
      foreach (GridColumn c in VisibleColumns) caps.Add(c.Caption);
      sb.AppendLine(string.Join("\t", caps.ToArray()));
    }
    #endregion

    // Hit testing over the cell area, in grid control coordinates.
    public BaseHitInfo CalcHitInfo(Point pt) { return CalcHitInfoCore(pt); }
    protected abstract BaseHitInfo CalcHitInfoCore(Point pt);

    protected override void Dispose(bool disposing)
    {
      if (disposing) HideEditor();
      base.Dispose(disposing);
    }
  }
}
