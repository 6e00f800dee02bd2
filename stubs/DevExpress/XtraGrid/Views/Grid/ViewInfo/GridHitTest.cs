// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  public enum GridHitTest
  {
    None = 0, Column = 1, ColumnEdge = 2, ColumnButton = 3, ColumnFilterButton = 4, ColumnPanel = 5, RowCell = 6,
    RowIndicator = 7, RowGroupButton = 8, Row = 9, EmptyRow = 14, GroupPanel = 15, GroupPanelColumn = 16,
    Footer = 18, CellButton = 19, FilterPanel = 20, RowGroupCell = 24
  }
}
