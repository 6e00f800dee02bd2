// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Base
{
  public class ColumnViewOptionsFilter
  {
    // The most rows read for a column's filter value list; -1 reads all.
    public int ColumnFilterPopupMaxRecordsCount { get; set; } = -1;
    public bool AllowFilterEditor { get; set; } = true;
  }
}
