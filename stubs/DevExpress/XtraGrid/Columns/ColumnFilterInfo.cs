// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Columns
{
  // A column's filter, as an expression in DataColumn.Expression syntax ("[Name] LIKE '%x%'").
  public class ColumnFilterInfo
  {
    public static readonly ColumnFilterInfo Empty = new ColumnFilterInfo(string.Empty);

    public ColumnFilterInfo(string filterString) { FilterString = filterString ?? string.Empty; }

    public string FilterString { get; private set; }
    public bool IsEmpty { get { return FilterString.Length == 0; } }
  }
}
