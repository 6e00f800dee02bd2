// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  // Layout of a grid view, read from its cell area: panels, headers, cells.
  public class GridViewInfo : BaseViewInfo
  {
    public const int GroupLevelIndent = 16;

    public class GridViewRects
    {
      private readonly GridViewInfo owner;
      private Rectangle calcBounds;

      internal GridViewRects(GridViewInfo owner) { this.owner = owner; }

      private DataGridView Cells { get { return owner.View.IsVisible ? owner.View.GridControl.Cells : null; } }
      public Rectangle Bounds { get { return Cells != null ? Cells.ClientRectangle : calcBounds; } internal set { calcBounds = value; } }
      public int ColumnPanelLeft { get { return Cells != null && Cells.RowHeadersVisible ? Cells.RowHeadersWidth : 0; } }
      public int ColumnPanelWidth { get { return Math.Max(0, Bounds.Width - ColumnPanelLeft - (Cells != null && Cells.Controls.Count > 1 && Cells.Controls[1].Visible ? Cells.Controls[1].Width : 0)); } }
    }

    public GridViewInfo(GridView view) : base(view) { ViewRects = new GridViewRects(this); }

    public new GridView View { get { return (GridView)base.View; } }
    public GridViewRects ViewRects { get; private set; }
    public int ColumnRowHeight { get { return View.IsVisible ? View.GridControl.Cells.ColumnHeadersHeight : 0; } }

    /// <summary>
    /// Calc only stores the bounds in this stub and reads every other size from the visible cells
    /// control; DevExpress computes the whole view layout here.
    /// </summary>
    public void Calc(Graphics g, Rectangle bounds) { ViewRects.Bounds = bounds; }
    public override Size CalcDetailRowSize(int parentControllerRow) { return ViewRects.Bounds.Size; }
    public void RecalcColumnWidthes() { if (View.IsVisible) View.GridControl.Cells.SyncWithView(); }

    public List<GridColumnInfoArgs> ColumnsInfo
    {
      get
      {
        List<GridColumnInfoArgs> list = new List<GridColumnInfoArgs>();
        if (!View.IsVisible) return list;
        DataGridView cells = View.GridControl.Cells;
        foreach (GridColumn c in View.VisibleColumns)
        {
          GridColumnInfoArgs a = new GridColumnInfoArgs(c);
          int i = View.GridControl.Cells.ColumnIndexOf(c);
          a.Bounds = i < 0 ? Rectangle.Empty : cells.GetCellDisplayRectangle(i, -1, false);
          list.Add(a);
        }
        return list;
      }
    }

    public GridColumnInfoArgs CalcColumnHitInfo(Point pt, List<GridColumnInfoArgs> columns)
    {
      foreach (GridColumnInfoArgs a in columns) if (!a.Bounds.IsEmpty && pt.X >= a.Bounds.Left && pt.X < a.Bounds.Right) return a;
      return new GridColumnInfoArgs(null);
    }

    public int GetColumnLeftCoord(GridColumn column)
    {
      if (!View.IsVisible) return 0;
      int i = View.GridControl.Cells.ColumnIndexOf(column);
      return i < 0 ? 0 : View.GridControl.Cells.GetColumnDisplayRectangle(i, false).X - ViewRects.ColumnPanelLeft;
    }

    public GridColumn GetNearestColumn(Point pt)
    {
      GridColumn best = null;
      int dist = int.MaxValue;
      foreach (GridColumnInfoArgs a in ColumnsInfo)
      {
        if (a.Bounds.IsEmpty) continue;
        int d = pt.X < a.Bounds.Left ? a.Bounds.Left - pt.X : pt.X >= a.Bounds.Right ? pt.X - a.Bounds.Right + 1 : 0;
        if (d < dist) { dist = d; best = a.Column; }
      }
      return best;
    }

    public GridCellInfo GetGridCellInfo(int rowHandle, int columnIndex) { return GetGridCellInfo(rowHandle, View.Columns[columnIndex]); }

    public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column)
    {
      if (column == null || !View.IsValidRowHandle(rowHandle)) return null;
      Rectangle r = View.IsVisible ? View.GridControl.Cells.GetCellBounds(rowHandle, column) : Rectangle.Empty;
      if (r.IsEmpty) return null;
      GridColumnInfoArgs ci = new GridColumnInfoArgs(column);
      GridCellInfo cell = new GridCellInfo(ci, new GridDataRowInfo(this, rowHandle, View.GetRowLevel(rowHandle)), r);
      cell.Appearance = View.PaintAppearance.Row;
      CreateCellEditViewInfo(cell, true);
      return cell;
    }

    // Gives a cell the view info of its editor, holding the cell's value and alignment.
    public void CreateCellEditViewInfo(GridCellInfo cell, bool calc)
    {
      RepositoryItem item = View.GetRowCellRepositoryItem(cell.RowHandle, cell.Column);
      if (item == null) return;
      cell.ViewInfo = item.CreateViewInfo();
      AppearanceObject app = new AppearanceObject();
      app.Assign(cell.Appearance ?? View.PaintAppearance.Row);
      if (cell.Column != null)
      {
        app.TextOptions.Assign(cell.Column.AppearanceCell.TextOptions);
        Type t = Nullable.GetUnderlyingType(cell.Column.ColumnType) ?? cell.Column.ColumnType;
        if (!cell.Column.AppearanceCell.Options.UseTextOptions && (t.IsPrimitive && t != typeof(bool) && t != typeof(char) || t == typeof(decimal)))
          app.HAlignment = HorzAlignment.Far;
      }
      cell.ViewInfo.PaintAppearance = app;
      cell.ViewInfo.Tag = cell;
      if (calc && cell.Column != null && cell.RowHandle >= 0) cell.ViewInfo.EditValue = View.GetRowCellValue(cell.RowHandle, cell.Column);
    }

    public void CalcRowCellDrawInfoCore(GridRowInfo row, GridColumnInfoArgs column, GridCellInfo cell, GridCellInfo nextCell, bool calc)
    {
      if (cell.ViewInfo == null) CreateCellEditViewInfo(cell, calc);
      if (cell.ViewInfo == null) return;
      cell.ViewInfo.Bounds = cell.CellValueRect;
      if (cell.Column != null && cell.RowHandle >= 0) cell.ViewInfo.EditValue = View.GetRowCellValue(cell.RowHandle, cell.Column);
    }
  }
}
