// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  // A cell of a grid view: its row, column, bounds and the editor view info that paints it.
  public class GridCellInfo
  {
    public GridCellInfo() { }

    public GridCellInfo(GridColumnInfoArgs columnInfo, GridDataRowInfo rowInfo, Rectangle bounds)
    {
      ColumnInfo = columnInfo;
      RowInfo = rowInfo;
      Bounds = bounds;
    }

    public AppearanceObject Appearance { get; set; }
    public GridColumnInfoArgs ColumnInfo { get; set; }
    public GridRowInfo RowInfo { get; set; }
    public BaseEditViewInfo ViewInfo { get; set; }
    public Rectangle Bounds { get; set; }
    public ObjectState State { get; set; }
    public Rectangle CellValueRect { get { return Rectangle.Inflate(Bounds, -2, -1); } }
    public GridColumn Column { get { return ColumnInfo == null ? null : ColumnInfo.Column; } }
    public int RowHandle { get { return RowInfo == null ? GridControl.InvalidRowHandle : RowInfo.RowHandle; } }
    public bool IsDataCell { get { return RowInfo is GridDataRowInfo && RowHandle >= 0; } }
  }
}
