// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Grid
{
  public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
}
