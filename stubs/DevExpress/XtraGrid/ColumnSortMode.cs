// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid
{
  public enum ColumnSortMode { Default, Value, DisplayText, Custom }
}
