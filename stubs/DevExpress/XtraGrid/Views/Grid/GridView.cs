// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
  // The table view: a row per record, column headers, group rows, cell selection, column menus.
  public class GridView : ColumnView
  {
    private GridViewInfo fViewInfo;
    private BaseViewHandler gridHandler;
    private int groupingLock;

    public GridView()
    {
      fViewInfo = new GridViewInfo(this);
      OptionsCustomization = new GridOptionsCustomization();
      OptionsNavigation = new GridOptionsNavigation();
      OptionsMenu = new GridOptionsMenu();
      Appearance = new GridViewAppearances();
      FocusRectStyle = DrawFocusRectStyle.CellFocus;
      BestFitMaxRowCount = -1;
    }

    public GridView(GridControl grid) : this() { GridControl = grid; }

    protected override ColumnViewOptionsView CreateOptionsView() { return new GridOptionsView(this); }
    protected override ColumnViewOptionsSelection CreateOptionsSelection() { return new GridOptionsSelection(this); }

    public new GridOptionsView OptionsView { get { return (GridOptionsView)base.OptionsView; } }
    public new GridOptionsSelection OptionsSelection { get { return (GridOptionsSelection)base.OptionsSelection; } }
    public GridOptionsCustomization OptionsCustomization { get; private set; }
    public GridOptionsNavigation OptionsNavigation { get; private set; }
    public GridOptionsMenu OptionsMenu { get; private set; }
    public GridViewAppearances Appearance { get; private set; }
    /// <summary>
    /// This is the same object as Appearance in this stub; in DevExpress, PaintAppearance is a
    /// separate set that merges the view's appearance with defaults.
    /// </summary>
    public GridViewAppearances PaintAppearance { get { return Appearance; } }
    public DrawFocusRectStyle FocusRectStyle { get; set; }
    public ShowButtonModeEnum ShowButtonMode { get; set; }
    public int BestFitMaxRowCount { get; set; }
    public new GridViewInfo ViewInfo { get { return fViewInfo; } }
    protected override BaseViewInfo GetViewInfo() { return fViewInfo; }
    public bool CanCalculateLayout { get { return IsVisible && !IsLockUpdate && !IsInitializing; } }
    public GridCellInfo EditingCell { get { return IsEditing ? fViewInfo.GetGridCellInfo(EditingRowHandle, EditingColumn) : null; } }
    /// <summary>
    /// Only Normal or Editing here; DevExpress also reports states such as column sizing or
    /// dragging while they run.
    /// </summary>
    public GridState State { get { return IsEditing ? GridState.Editing : GridState.Normal; } }
    public bool IsDefaultState { get { return State == GridState.Normal; } }
    public bool IsCellSelect { get { return IsMultiSelect && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect; } }
    internal override bool IsCellSelectMode { get { return IsCellSelect; } }
    protected internal virtual bool CanShowHint { get { return true; } }
    public DetailInfo ParentInfo { get { return null; } }

    protected internal override BaseViewHandler Handler
    {
      get { if (gridHandler == null) gridHandler = new GridHandler(this); return gridHandler; }
    }

    #region events
    public event EventHandler RowCountChanged;
    public event EventHandler StartGrouping;
    public event EventHandler EndGrouping;
    public event RowCellStyleEventHandler RowCellStyle;
    public event RowCellCustomDrawEventHandler CustomDrawCell;
    public event CustomRowCellEditEventHandler CustomRowCellEdit;
    public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
    public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
    public event CustomMasterRowEventHandler MasterRowExpanded;
    public event MasterRowCanExpandEventHandler MasterRowCollapsing;
    public event GridMenuEventHandler ShowGridMenu;
    #endregion

    #region grouping
    public int GroupCount { get { return DataController.GroupCount; } }
    public bool IsGroupRow(int rowHandle) { return DataController.IsGroupRowHandle(rowHandle); }
    public int GetChildRowCount(int rowHandle) { return DataController.GetChildRowCount(rowHandle); }
    public int GetChildRowHandle(int rowHandle, int childIndex) { return DataController.GetChildRowHandle(rowHandle, childIndex); }
    public int GetRowLevel(int rowHandle) { return DataController.GetRowLevel(rowHandle); }
    public int GetParentRowHandle(int rowHandle) { return DataController.GetParentRowHandle(rowHandle); }

    public int GetDataRowHandleByGroupRowHandle(int groupRowHandle)
    {
      GroupRowInfo g = DataController.GetGroup(groupRowHandle);
      return g == null ? GridControl.InvalidRowHandle : g.ChildControllerRow;
    }

    internal override List<GridColumn> GetGroupedColumns()
    {
      List<GridColumn> list = new List<GridColumn>();
      foreach (GridColumn c in Columns) if (c.GroupIndex >= 0 && c.ColumnHandle >= 0) list.Add(c);
      list.Sort((a, b) => a.GroupIndex.CompareTo(b.GroupIndex));
      return list;
    }

    internal override void OnColumnGroupChanged(GridColumn column)
    {
      if (StartGrouping != null) StartGrouping(this, EventArgs.Empty);
      groupingLock++;
      try { base.OnColumnGroupChanged(column); } finally { groupingLock--; }
      if (EndGrouping != null) EndGrouping(this, EventArgs.Empty);
    }

    public void ClearGrouping()
    {
      BeginDataUpdate();
      try { foreach (GridColumn c in Columns) c.GroupIndex = -1; }
      finally { EndDataUpdate(); }
      if (EndGrouping != null) EndGrouping(this, EventArgs.Empty);
    }

    public bool GetRowExpanded(int rowHandle)
    {
      GroupRowInfo g = DataController.GetGroup(rowHandle);
      return g != null && g.Expanded;
    }

    public void SetRowExpanded(int rowHandle, bool expanded) { SetRowExpanded(rowHandle, expanded, false); }

    public void SetRowExpanded(int rowHandle, bool expanded, bool recursive)
    {
      GroupRowInfo g = DataController.GetGroup(rowHandle);
      if (g == null) return;
      SetExpanded(g, expanded, recursive);
      DataController.RebuildDisplay();
    }

    private static void SetExpanded(GroupRowInfo g, bool expanded, bool recursive)
    {
      g.Expanded = expanded;
      if (recursive) foreach (GroupRowInfo c in g.ChildGroups) SetExpanded(c, expanded, true);
    }

    public void ExpandAllGroups() { SetAllExpanded(true); }
    public void CollapseAllGroups() { SetAllExpanded(false); }

    private void SetAllExpanded(bool expanded)
    {
      foreach (GroupRowInfo g in DataController.GroupInfo) g.Expanded = expanded;
      DataController.RebuildDisplay();
    }

    /// <summary>
    /// This stub gives only the caption and the value; DevExpress formats the text by the view's
    /// group format and appends group summaries.
    /// </summary>
    internal override string GetGroupRowDisplayText(int rowHandle)
    {
      GroupRowInfo g = DataController.GetGroup(rowHandle);
      GridColumn c = g == null ? null : g.Column as GridColumn;
      if (c == null) return string.Empty;
      string text = GetRowCellDisplayText(GetDataRowHandleByGroupRowHandle(rowHandle), c);
      return c.Caption + ": " + text;
    }
    #endregion

    #region master-detail (this grid shows no detail views)
    /// <summary>
    /// Always false in this stub; in DevExpress, a row whose data has detail relations is a master
    /// row.
    /// </summary>
    public bool IsMasterRow(int rowHandle) { return false; }
    public bool IsMasterRowEmpty(int rowHandle) { return true; }
    public bool CanExpandMasterRow(int rowHandle) { return false; }
    public bool GetMasterRowExpanded(int rowHandle) { return false; }
    /// <summary>
    /// Empty body in this stub; DevExpress expands or collapses the detail view under the row.
    /// </summary>
    public void SetMasterRowExpanded(int rowHandle, bool expanded) { }
    public BaseView GetDetailView(int rowHandle, int relationIndex) { return null; }
    #endregion

    #region rows, cells, selection
    public override bool IsDataRow(int rowHandle) { return rowHandle >= 0 && rowHandle < DataRowCount; }

    public RowVisibleState IsRowVisible(int rowHandle)
    {
      if (!IsVisible) return RowVisibleState.Hidden;
      Rectangle r = GridControl.Cells.GetRowBounds(rowHandle);
      if (r.IsEmpty) return RowVisibleState.Hidden;
      return r.Bottom <= GridControl.Cells.ClientRectangle.Bottom ? RowVisibleState.Visible : RowVisibleState.Partially;
    }

    public void SelectCell(int rowHandle, GridColumn column) { SelectCellCore(rowHandle, column); }
    public bool IsCellSelected(int rowHandle, GridColumn column) { return IsCellSelectedCore(rowHandle, column); }
    public void SelectFocusedCell() { if (IsCellSelect) SelectCell(FocusedRowHandle, FocusedColumn); else SelectRow(FocusedRowHandle); }

    protected internal virtual void SelectFocusedCellCore(KeyEventArgs e)
    {
      UpdateSelectionOnFocus(FocusedRowHandle, FocusedColumn, e == null ? Keys.None : e.Modifiers, e == null);
    }

    internal override void UpdateSelectionOnFocus(int rowHandle, GridColumn column, Keys modifiers, bool byMouse)
    {
      if (byMouse && modifiers == Keys.None && IsCellSelect) { SelectFocusedCellCore(null); return; }
      base.UpdateSelectionOnFocus(rowHandle, column, modifiers, byMouse);
    }

    protected internal override RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column)
    {
      RepositoryItem item = base.GetRowCellRepositoryItem(rowHandle, column);
      if (CustomRowCellEdit == null || column == null || rowHandle < 0) return item;
      CustomRowCellEditEventArgs e = new CustomRowCellEditEventArgs(rowHandle, column, item);
      CustomRowCellEdit(this, e);
      return e.RepositoryItem ?? item;
    }

    public void InvalidateRow(int rowHandle) { if (IsVisible) GridControl.Cells.InvalidateRowHandle(rowHandle); }
    public void InvalidateColumnHeader(GridColumn column) { if (IsVisible) GridControl.Cells.InvalidateHeader(column); }
    public void InvalidateRows() { Invalidate(); }

    internal override void OnDataRefreshed()
    {
      base.OnDataRefreshed();
      if (RowCountChanged != null) RowCountChanged(this, EventArgs.Empty);
    }

    public void DeleteSelectedRows()
    {
      int[] rows = GetSelectedRows();
      List<object> items = new List<object>();
      foreach (int h in rows) if (IsDataRow(h)) items.Add(GetRow(h));
      foreach (object o in items)
      {
        System.Data.DataRowView v = o as System.Data.DataRowView;
        if (v != null) v.Delete();
        else if (DataController.ListSource != null) DataController.ListSource.Remove(o);
      }
      DataController.Refresh();
    }
    #endregion

    #region options seen by the cell area
    internal override bool ShowColumnHeadersCore { get { return OptionsView.ShowColumnHeaders; } }
    internal override bool ShowIndicatorCore { get { return OptionsView.ShowIndicator; } }
    internal override bool ShowVertLinesCore { get { return OptionsView.ShowVertLines; } }
    internal override bool RowAutoHeightCore { get { return OptionsView.RowAutoHeight; } }
    internal override bool AllowColumnMovingCore { get { return OptionsCustomization.AllowColumnMoving; } }
    internal override void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) { if (CustomDrawCell != null) CustomDrawCell(this, e); }

    internal override bool ShowFocusRect { get { return FocusRectStyle == DrawFocusRectStyle.CellFocus && OptionsSelection.EnableAppearanceFocusedCell; } }

    internal override bool ShowCellButtons(int rowHandle, GridColumn column)
    {
      switch (ShowButtonMode)
      {
        case ShowButtonModeEnum.ShowAlways: return true;
        case ShowButtonModeEnum.ShowForFocusedCell: return rowHandle == FocusedRowHandle && column == FocusedColumn;
        case ShowButtonModeEnum.ShowOnlyInEditor: return false;
        default: return rowHandle == FocusedRowHandle;
      }
    }

    public override bool CanSortColumn(GridColumn column) { return OptionsCustomization.AllowSort && base.CanSortColumn(column); }
    #endregion

    #region painting
    protected internal override AppearanceObject GetCellAppearance(int rowHandle, GridColumn column, bool selected, bool focusedCell, bool controlFocused)
    {
      AppearanceObject app = new AppearanceObject();
      app.Assign(Appearance.Row);
      AppearanceObject cell = column.AppearanceCell;
      if (cell.Options.UseBackColor) app.BackColor = cell.BackColor;
      if (cell.Options.UseForeColor) app.ForeColor = cell.ForeColor;
      if (cell.Options.UseFont) app.Font = cell.Font;
      app.TextOptions.Assign(cell.TextOptions);
      bool focusedRow = rowHandle == FocusedRowHandle;
      bool paintSelected = selected && (controlFocused || !OptionsSelection.EnableAppearanceHideSelection || true);
      if (focusedRow && !OptionsSelection.EnableAppearanceFocusedRow && !IsMultiSelect) paintSelected = false;
      if (paintSelected)
      {
        AppearanceObject sel = focusedRow ? Appearance.FocusedRow : Appearance.SelectedRow;
        app.BackColor = sel.Options.UseBackColor ? sel.BackColor : controlFocused || !OptionsSelection.EnableAppearanceHideSelection ? SystemColors.Highlight : SystemColors.Control;
        app.ForeColor = sel.Options.UseForeColor ? sel.ForeColor : controlFocused || !OptionsSelection.EnableAppearanceHideSelection ? SystemColors.HighlightText : SystemColors.ControlText;
      }
      if (focusedCell && controlFocused && OptionsSelection.EnableAppearanceFocusedCell)
      {
        AppearanceObject fc = Appearance.FocusedCell;
        app.BackColor = fc.Options.UseBackColor ? fc.BackColor : SystemColors.Window;
        app.ForeColor = fc.Options.UseForeColor ? fc.ForeColor : SystemColors.WindowText;
      }
      if (RowCellStyle != null) RowCellStyle(this, new RowCellStyleEventArgs(rowHandle, column, app));
      return app;
    }

    internal override void PaintColumnHeader(GraphicsCache cache, Rectangle bounds, GridColumn column)
    {
      GridColumnInfoArgs info = new GridColumnInfoArgs(column);
      info.Bounds = bounds;
      info.Cache = cache;
      HeaderObjectPainter painter = new HeaderObjectPainter();
      if (CustomDrawColumnHeader != null)
      {
        ColumnHeaderCustomDrawEventArgs e = new ColumnHeaderCustomDrawEventArgs(cache, painter, info);
        CustomDrawColumnHeader(this, e);
        if (e.Handled) return;
      }
      painter.DrawObject(info);
    }

    internal override void PaintGroupRow(GraphicsCache cache, Rectangle bounds, int rowHandle, bool controlFocused)
    {
      GroupRowInfo g = DataController.GetGroup(rowHandle);
      if (g == null) return;
      GridGroupRowInfo info = new GridGroupRowInfo(fViewInfo, rowHandle, g.Level);
      info.Bounds = bounds;
      info.Cache = cache;
      info.Expanded = g.Expanded;
      info.GroupText = GetGroupRowDisplayText(rowHandle);
      info.Column = g.Column as GridColumn;
      bool selected = rowHandle == FocusedRowHandle || IsRowSelected(rowHandle);
      info.State = selected ? ObjectState.Selected : ObjectState.Normal;
      AppearanceObject app = new AppearanceObject();
      app.Assign(Appearance.GroupRow);
      if (selected) { app.BackColor = controlFocused ? SystemColors.Highlight : SystemColors.Control; app.ForeColor = controlFocused ? SystemColors.HighlightText : SystemColors.ControlText; }
      else if (!app.Options.UseBackColor) app.BackColor = SystemColors.Control;
      info.Appearance = app;
      GroupRowPainter painter = new GroupRowPainter();
      if (CustomDrawGroupRow != null)
      {
        RowObjectCustomDrawEventArgs e = new RowObjectCustomDrawEventArgs(cache, painter, info, app, rowHandle);
        CustomDrawGroupRow(this, e);
        if (e.Handled) return;
      }
      app.FillRectangle(cache, bounds);
      painter.DrawObject(info);
    }
    #endregion

    #region hit testing and mouse
    public new GridHitInfo CalcHitInfo(Point pt) { return (GridHitInfo)CalcHitInfoCore(pt); }
    public GridHitInfo CalcHitInfo(int x, int y) { return CalcHitInfo(new Point(x, y)); }

    protected override BaseHitInfo CalcHitInfoCore(Point pt)
    {
      GridHitInfo hi = new GridHitInfo();
      hi.View = this;
      hi.HitPoint = pt;
      if (!IsVisible) return hi;
      DataGridView cells = GridControl.Cells;
      Point cp = cells.PointToClient(GridControl.PointToScreen(pt));
      DataGridView.HitTestInfo h = cells.HitTest(cp.X, cp.Y);
      switch (h.Type)
      {
        case DataGridViewHitTestType.ColumnHeader:
          hi.Column = GridControl.Cells.ColumnAt(h.ColumnIndex);
          Rectangle hr = cells.GetCellDisplayRectangle(h.ColumnIndex, -1, false);
          hi.HitTest = cp.X >= hr.Right - 4 && CanResizeColumn(hi.Column) ? GridHitTest.ColumnEdge : GridHitTest.Column;
          break;
        case DataGridViewHitTestType.TopLeftHeader:
          hi.HitTest = GridHitTest.ColumnButton;
          break;
        case DataGridViewHitTestType.RowHeader:
          hi.RowHandle = GetVisibleRowHandle(h.RowIndex);
          hi.HitTest = GridHitTest.RowIndicator;
          break;
        case DataGridViewHitTestType.Cell:
          hi.RowHandle = GetVisibleRowHandle(h.RowIndex);
          if (IsGroupRow(hi.RowHandle))
          {
            Rectangle rr = cells.GetRowDisplayRectangle(h.RowIndex, false);
            int left = (OptionsView.ShowIndicator ? cells.RowHeadersWidth : 0) - cells.HorizontalScrollingOffset + GetRowLevel(hi.RowHandle) * GridViewInfo.GroupLevelIndent;
            hi.HitTest = cp.X >= left && cp.X < left + GridViewInfo.GroupLevelIndent ? GridHitTest.RowGroupButton : GridHitTest.RowGroupCell;
            hi.Column = GridControl.Cells.ColumnAt(h.ColumnIndex);
          }
          else
          {
            hi.Column = GridControl.Cells.ColumnAt(h.ColumnIndex);
            hi.HitTest = GridHitTest.RowCell;
          }
          break;
        default:
          if (cells.ColumnHeadersVisible && cp.Y < cells.ColumnHeadersHeight) hi.HitTest = GridHitTest.ColumnPanel;
          else if (cells.ClientRectangle.Contains(cp))
          {
            int last = cells.RowCount - 1;
            Rectangle lr = last >= 0 ? cells.GetRowDisplayRectangle(last, false) : Rectangle.Empty;
            if (last >= 0 && !lr.IsEmpty && cp.Y < lr.Bottom)
            {
              hi.RowHandle = GetVisibleRowHandle(cells.HitTest(0, cp.Y).RowIndex);
              hi.HitTest = GridHitTest.Row;
            }
            else hi.HitTest = GridHitTest.EmptyRow;
          }
          break;
      }
      return hi;
    }

    internal override void ProcessMouseDown(DXMouseEventArgs e)
    {
      GridHitInfo hi = CalcHitInfo(new Point(e.X, e.Y));
      if (hi.HitTest == GridHitTest.RowGroupButton && e.Button == MouseButtons.Left)
      {
        FocusedRowHandle = hi.RowHandle;
        SetRowExpanded(hi.RowHandle, !GetRowExpanded(hi.RowHandle));
        return;
      }
      base.ProcessMouseDown(e);
    }

    internal override void ProcessDoubleClick(DXMouseEventArgs e)
    {
      GridHitInfo hi = CalcHitInfo(new Point(e.X, e.Y));
      if (hi.HitTest == GridHitTest.RowGroupCell) SetRowExpanded(hi.RowHandle, !GetRowExpanded(hi.RowHandle));
    }

    internal override bool ProcessNavigationKey(KeyEventArgs e)
    {
      if (!IsGroupRow(FocusedRowHandle)) return false;
      switch (e.KeyCode)
      {
        case Keys.Right:
        case Keys.Add: SetRowExpanded(FocusedRowHandle, true); return true;
        case Keys.Left:
        case Keys.Subtract: SetRowExpanded(FocusedRowHandle, false); return true;
        case Keys.Enter: SetRowExpanded(FocusedRowHandle, !GetRowExpanded(FocusedRowHandle)); return true;
      }
      return false;
    }

    protected internal override void ProcessKeyDefault(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Tab && !OptionsNavigation.UseTabKey) return;
      base.ProcessKeyDefault(e);
    }
    #endregion

    #region menus and customization
    internal override void OnColumnHeaderClick(GridColumn column, Keys modifiers)
    {
      if (OptionsCustomization.AllowSort) base.OnColumnHeaderClick(column, modifiers);
    }

    // Right click: the column header menu (sorting, grouping, hiding, best fit, filter editor).
    protected internal override void RaiseMouseUp(MouseEventArgs e)
    {
      base.RaiseMouseUp(e);
      DXMouseEventArgs dx = e as DXMouseEventArgs;
      if (e.Button != MouseButtons.Right || (dx != null && dx.Handled)) return;
      GridHitInfo hi = CalcHitInfo(e.Location);
      if ((hi.HitTest == GridHitTest.Column || hi.HitTest == GridHitTest.ColumnEdge || hi.HitTest == GridHitTest.ColumnPanel) && OptionsMenu.EnableColumnMenu)
        DoShowGridMenu(new GridMenuEventArgs(CreateColumnMenu(hi.Column), GridMenuType.Column, e.Location, hi));
      else if (hi.HitTest == GridHitTest.RowCell || hi.HitTest == GridHitTest.Row || hi.HitTest == GridHitTest.RowGroupCell)
        DoShowGridMenu(new GridMenuEventArgs(new GridViewMenu(this), GridMenuType.Row, e.Location, hi));
    }

    protected virtual GridViewMenu CreateColumnMenu(GridColumn column)
    {
      GridViewMenu menu = new GridViewMenu(this);
      bool sort = column != null && CanSortColumn(column);
      menu.Add(GridStringId.MenuColumnSortAscending, "Sort Ascending", sort, false, () => SortBy(column, ColumnSortOrder.Ascending));
      menu.Add(GridStringId.MenuColumnSortDescending, "Sort Descending", sort, false, () => SortBy(column, ColumnSortOrder.Descending));
      menu.Add(GridStringId.MenuColumnClearSorting, "Clear Sorting", sort && column.SortOrder != ColumnSortOrder.None, false, () => SortBy(column, ColumnSortOrder.None));
      if (OptionsCustomization.AllowGroup && column != null)
      {
        if (column.GroupIndex < 0) menu.Add(GridStringId.MenuColumnGroup, "Group By This Column", column.OptionsColumn.AllowGroup, true, () => column.GroupIndex = GroupCount);
        else menu.Add(GridStringId.MenuColumnUnGroup, "UnGroup", true, true, () => column.GroupIndex = -1);
      }
      if (column != null) menu.Add(GridStringId.MenuColumnRemoveColumn, "Remove This Column", column.OptionsColumn.AllowMove || true, true, () => column.Visible = false);
      menu.Add(GridStringId.MenuColumnColumnCustomization, "Column Chooser", true, false, () => ColumnsCustomization(Cursor.Position));
      if (column != null) menu.Add(GridStringId.MenuColumnBestFit, "Best Fit", CanResizeColumn(column), true, () => { column.Width = CalcColumnBestWidth(column); });
      menu.Add(GridStringId.MenuColumnBestFitAllColumns, "Best Fit (all columns)", true, false, BestFitColumns);
      if (OptionsCustomization.AllowFilter && OptionsFilter.AllowFilterEditor)
        menu.Add(GridStringId.MenuColumnFilterEditor, "Filter Editor...", true, true, () => ShowFilterEditor(column));
      return menu;
    }

    private void SortBy(GridColumn column, ColumnSortOrder order)
    {
      BeginDataUpdate();
      try
      {
        if (order != ColumnSortOrder.None && column.GroupIndex < 0) ClearSorting();
        column.SortOrder = order;
      }
      finally { EndDataUpdate(); }
    }

    protected internal virtual void DoShowGridMenu(GridMenuEventArgs e)
    {
      RaiseShowGridMenu(e);
      if (e.Allow && e.Menu != null && e.Menu.Items.Count > 0) e.Menu.ShowPopup(GridControl, e.Point);
    }

    protected void RaiseShowGridMenu(GridMenuEventArgs e) { if (ShowGridMenu != null) ShowGridMenu(this, e); }

    public void ColumnsCustomization() { ColumnsCustomization(Cursor.Position); }

    // A list of all columns to check the visible ones.
    public virtual void ColumnsCustomization(Point showPoint)
    {
      using (Form f = new Form())
      {
        CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        foreach (GridColumn c in Columns) if (c.OptionsColumn.ShowInCustomizationForm) list.Items.Add(c, c.Visible);
        Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
        f.Text = "Customization";
        f.FormBorderStyle = FormBorderStyle.SizableToolWindow;
        f.StartPosition = FormStartPosition.Manual;
        f.Location = showPoint;
        f.Size = new Size(200, 300);
        f.Controls.Add(list);
        f.Controls.Add(ok);
        f.AcceptButton = ok;
        if (f.ShowDialog(GridControl) != DialogResult.OK) return;
        BeginUpdate();
        try { for (int i = 0; i < list.Items.Count; i++) ((GridColumn)list.Items[i]).Visible = list.GetItemChecked(i); }
        finally { EndUpdate(); }
      }
    }
    #endregion

    #region best fit
    protected internal virtual int GetColumnMinWidth(GridColumn column) { return Math.Max(column.MinWidth, 20); }
    protected internal virtual int GetColumnMaxWidth(GridColumn column) { return column.MaxWidth; }
    protected internal virtual int GetColumnIndent(GridColumn column) { return 4; }
    public void CheckLoaded() { if (DataController.IsDirty && !IsDataUpdateLocked) DataController.Refresh(); }

    // The width that shows the caption and the text of the first BestFitMaxRowCount rows.
    public virtual int CalcColumnBestWidth(GridColumn column)
    {
      Font font = Appearance.Row.GetFont();
      int width = TextRenderer.MeasureText(column.OptionsColumn.ShowCaption ? column.Caption : string.Empty, Appearance.HeaderPanel.GetFont()).Width + 12;
      if (column.SortOrder != ColumnSortOrder.None) width += 14;
      int count = BestFitMaxRowCount > 0 ? Math.Min(BestFitMaxRowCount, DataRowCount) : DataRowCount;
      bool check = column.RealColumnEdit is RepositoryItemCheckEdit;
      for (int i = 0; i < count; i++)
      {
        if (check) { width = Math.Max(width, 20); break; }
        string text = GetRowCellDisplayText(i, column);
        width = Math.Max(width, TextRenderer.MeasureText(text, font).Width + 8);
      }
      return width;
    }

    public virtual void BestFitColumns()
    {
      BeginUpdate();
      try
      {
        foreach (GridColumn c in Columns)
          if (c.Visible && CanResizeColumn(c)) c.width = Math.Max(GetColumnMinWidth(c), CalcColumnBestWidth(c));
      }
      finally { EndUpdate(); }
    }
    #endregion
  }
}
