// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
  // A column placed in a band of a banded view; shown here like any grid column.
  public class BandedGridColumn : GridColumn
  {
    public int RowIndex { get; set; }
  }
}
