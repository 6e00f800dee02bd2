// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
  // The cell area of a grid control: a virtual-mode DataGridView that shows the rows of the
  // grid's drawn view and paints them through it. Its input goes to the grid control first.
  internal class GridCellsControl : DataGridView
  {
    private readonly GridControl owner;
    private bool syncing;
    private bool inMouse;
    private bool columnMoved;

    public GridCellsControl(GridControl owner)
    {
      this.owner = owner;
      VirtualMode = true;
      ReadOnly = true;
      AllowUserToAddRows = false;
      AllowUserToDeleteRows = false;
      AllowUserToResizeRows = false;
      AutoGenerateColumns = false;
      EditMode = DataGridViewEditMode.EditProgrammatically;
      SelectionMode = DataGridViewSelectionMode.CellSelect;
      MultiSelect = false;
      BorderStyle = BorderStyle.None;
      BackgroundColor = SystemColors.Window;
      RowHeadersWidth = 22;
      ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      StandardTab = true;
      DoubleBuffered = true;
    }

    private ColumnView View { get { return owner.DefaultView as ColumnView; } }

    #region view sync
    public void SyncWithView()
    {
      if (syncing || owner.IsInitializing) return;
      syncing = true;
      try
      {
        ColumnView view = View;
        if (view == null) { RowCount = 0; Columns.Clear(); return; }
        List<GridColumn> visible = view.VisibleColumns;
        bool same = visible.Count == Columns.Count;
        for (int i = 0; same && i < visible.Count; i++) same = Columns[i].Tag == visible[i];
        if (!same)
        {
          RowCount = 0;
          Columns.Clear();
          foreach (GridColumn c in visible)
          {
            DataGridViewTextBoxColumn dc = new DataGridViewTextBoxColumn();
            dc.Tag = c;
            dc.SortMode = DataGridViewColumnSortMode.Programmatic;
            dc.MinimumWidth = 2;
            Columns.Add(dc);
          }
        }
        foreach (DataGridViewColumn dc in Columns)
        {
          GridColumn c = (GridColumn)dc.Tag;
          dc.HeaderText = c.OptionsColumn.ShowCaption ? c.Caption : string.Empty;
          if (dc.Width != c.Width) dc.Width = c.Width;
          dc.Resizable = view.CanResizeColumn(c) ? DataGridViewTriState.True : DataGridViewTriState.False;
          dc.DefaultCellStyle.WrapMode = c.AppearanceCell.TextOptions.WordWrap == DevExpress.Utils.WordWrap.Wrap ? DataGridViewTriState.True : DataGridViewTriState.False;
        }
        ColumnHeadersVisible = view.ShowColumnHeadersCore;
        RowHeadersVisible = view.ShowIndicatorCore;
        AllowUserToOrderColumns = view.AllowColumnMovingCore;
        CellBorderStyle = view.ShowVertLinesCore ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.SingleHorizontal;
        AutoSizeRowsMode = view.RowAutoHeightCore ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None;
        // The rows are shown once there are columns to show them in.
        int rowCount = Columns.Count == 0 ? 0 : view.RowCount;
        if (RowCount != rowCount) RowCount = rowCount;
        SyncCurrentCellCore();
        owner.VScrollBar.Sync(RowCount, RowCount > 0 ? Math.Max(FirstDisplayedScrollingRowIndex, 0) : 0);
      }
      finally { syncing = false; }
      Invalidate();
    }

    public void SyncCurrentCell()
    {
      if (syncing) return;
      syncing = true;
      try { SyncCurrentCellCore(); } finally { syncing = false; }
      Invalidate();
    }

    private void SyncCurrentCellCore()
    {
      ColumnView view = View;
      if (view == null || Columns.Count == 0) return;
      int row = view.GetVisibleIndex(view.FocusedRowHandle);
      if (row < 0 || row >= RowCount) return;
      int col = ColumnIndexOf(view.FocusedColumn);
      if (col < 0) col = CurrentCell != null ? CurrentCell.ColumnIndex : 0;
      if (CurrentCell != null && CurrentCell.RowIndex == row && CurrentCell.ColumnIndex == col) return;
      try { CurrentCell = this[col, row]; } catch (InvalidOperationException) { } catch (ArgumentException) { }
    }

    public int ColumnIndexOf(GridColumn column)
    {
      if (column == null) return -1;
      foreach (DataGridViewColumn dc in Columns) if (dc.Tag == column) return dc.Index;
      return -1;
    }

    public GridColumn ColumnAt(int index) { return index >= 0 && index < Columns.Count ? (GridColumn)Columns[index].Tag : null; }

    public Rectangle GetCellBounds(int rowHandle, GridColumn column)
    {
      ColumnView view = View;
      int row = view == null ? -1 : view.GetVisibleIndex(rowHandle), col = ColumnIndexOf(column);
      if (row < 0 || col < 0) return Rectangle.Empty;
      return GetCellDisplayRectangle(col, row, false);
    }

    public Rectangle GetRowBounds(int rowHandle)
    {
      ColumnView view = View;
      int row = view == null ? -1 : view.GetVisibleIndex(rowHandle);
      return row < 0 ? Rectangle.Empty : GetRowDisplayRectangle(row, false);
    }

    public void ScrollToRow(int row)
    {
      if (row >= 0 && row < RowCount)
        try { FirstDisplayedScrollingRowIndex = row; } catch (InvalidOperationException) { }
    }

    public void InvalidateRowHandle(int rowHandle)
    {
      ColumnView view = View;
      int row = view == null ? -1 : view.GetVisibleIndex(rowHandle);
      if (row >= 0 && row < RowCount) InvalidateRow(row);
    }

    public void InvalidateHeader(GridColumn column)
    {
      int col = ColumnIndexOf(column);
      if (col >= 0) InvalidateCell(col, -1);
    }
    #endregion

    #region DataGridView events
    protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
    {
      ColumnView view = View;
      if (view == null) return;
      int h = view.GetVisibleRowHandle(e.RowIndex);
      GridColumn c = ColumnAt(e.ColumnIndex);
      if (h < 0) e.Value = e.ColumnIndex == 0 ? view.GetGroupRowDisplayText(h) : null;
      else if (c != null) e.Value = view.GetRowCellDisplayText(h, c);
    }

    protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
    {
      ColumnView view = View;
      if (view == null || e.ColumnIndex < 0) { base.OnCellPainting(e); return; }
      using (GraphicsCache cache = new GraphicsCache(e.Graphics))
      {
        if (e.RowIndex < 0)
          view.PaintColumnHeader(cache, e.CellBounds, ColumnAt(e.ColumnIndex));
        else
        {
          int h = view.GetVisibleRowHandle(e.RowIndex);
          if (h >= 0) view.PaintCell(cache, e.CellBounds, h, ColumnAt(e.ColumnIndex), ContainsFocus);
          else if (h != GridControl.InvalidRowHandle)
          {
            // A group row spans the row; each of its cells paints the part of it that it covers.
            Region clip = e.Graphics.Clip;
            e.Graphics.SetClip(e.CellBounds, System.Drawing.Drawing2D.CombineMode.Intersect);
            view.PaintGroupRow(cache, GroupRowBounds(e.RowIndex), h, ContainsFocus);
            e.Graphics.Clip = clip;
          }
        }
      }
      e.Handled = true;
    }

    private Rectangle GroupRowBounds(int rowIndex)
    {
      Rectangle first = GetCellDisplayRectangle(0, rowIndex, false);
      int width = 0;
      foreach (DataGridViewColumn c in Columns) if (c.Visible) width += c.Width;
      int x = (RowHeadersVisible ? RowHeadersWidth : 0) - HorizontalScrollingOffset;
      return new Rectangle(x, first.Y, width, first.Height);
    }

    protected override void OnCurrentCellChanged(EventArgs e)
    {
      base.OnCurrentCellChanged(e);
      ColumnView view = View;
      if (syncing || view == null || CurrentCell == null) return;
      int h = view.GetVisibleRowHandle(CurrentCell.RowIndex);
      GridColumn c = ColumnAt(CurrentCell.ColumnIndex);
      if (inMouse) return;
      view.FocusedRowHandle = h;
      if (c != null && c.OptionsColumn.AllowFocus) view.FocusedColumn = c;
      if (view.FocusedRowHandle != h) { BeginInvoke(new MethodInvoker(SyncCurrentCell)); return; }
      view.UpdateSelectionOnFocus(h, view.FocusedColumn, ModifierKeys, false);
    }

    protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
    {
      base.OnColumnWidthChanged(e);
      GridColumn c = e.Column.Tag as GridColumn;
      if (c != null && !syncing) c.width = e.Column.Width;
    }

    protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
    {
      base.OnColumnDisplayIndexChanged(e);
      GridColumn c = e.Column.Tag as GridColumn;
      if (c == null || syncing) return;
      columnMoved = true;
      int index = e.Column.DisplayIndex;
      BeginInvoke(new MethodInvoker(() => { c.VisibleIndex = index; }));
    }

    protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
    {
      base.OnColumnHeaderMouseClick(e);
      ColumnView view = View;
      GridColumn c = ColumnAt(e.ColumnIndex);
      if (view != null && c != null && e.Button == MouseButtons.Left && !columnMoved && Cursor != Cursors.SizeWE)
        view.OnColumnHeaderClick(c, ModifierKeys);
    }

    protected override void OnScroll(ScrollEventArgs e)
    {
      base.OnScroll(e);
      if (e.ScrollOrientation == ScrollOrientation.VerticalScroll) owner.VScrollBar.Sync(RowCount, e.NewValue);
      ColumnView view = View;
      if (view != null && view.IsEditing) view.CloseEditor();
    }

    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);
      if (owner.DefaultView != null) owner.FocusedView = owner.DefaultView;
      Invalidate();
    }

    protected override void OnLeave(EventArgs e) { base.OnLeave(e); Invalidate(); }
    #endregion

    #region input
    protected override void OnMouseDown(MouseEventArgs e)
    {
      columnMoved = false;
      HitTestInfo hit = HitTest(e.X, e.Y);
      if (hit.Type == DataGridViewHitTestType.ColumnHeader && e.Button == MouseButtons.Left && AllowUserToOrderColumns)
        owner.DragController.StartDrag(ColumnAt(hit.ColumnIndex));
      owner.ForwardMouseDown(e, (s, a) =>
      {
        inMouse = true;
        try { base.OnMouseDown(a); } finally { inMouse = false; }
      });
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      owner.ForwardMouseUp(e, (s, a) => base.OnMouseUp(a));
      owner.DragController.EndDrag();
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      owner.ForwardMouseMove(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      owner.ForwardMouseLeave(e);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
      base.OnMouseClick(e);
      owner.ForwardClick(e);
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      owner.ForwardDoubleClick(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (owner.ForwardKeyDown(e)) { e.Handled = true; return; }
      base.OnKeyDown(e);
    }

    protected override bool ProcessDataGridViewKey(KeyEventArgs e)
    {
      ColumnView view = View;
      if (view != null && view.ProcessNavigationKey(e)) return true;
      return base.ProcessDataGridViewKey(e);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      if (owner.ForwardKeyUp(e)) return;
      base.OnKeyUp(e);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (owner.ForwardKeyPress(e)) { e.Handled = true; return; }
      base.OnKeyPress(e);
    }

    public override bool PreProcessMessage(ref Message msg) { return owner.ForwardPreProcessMessage(ref msg); }
    internal bool BasePreProcessMessage(ref Message msg) { return base.PreProcessMessage(ref msg); }

    protected override void WndProc(ref Message m)
    {
      const int WM_CONTEXTMENU = 0x7B;
      if (m.Msg == WM_CONTEXTMENU) { owner.ForwardContextMenu(ref m); return; }
      base.WndProc(ref m);
    }
    #endregion
  }
}
