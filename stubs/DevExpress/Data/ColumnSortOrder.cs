// Stand-in for DevExpress Data (not available here), written from its callers.
namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
}
