// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
namespace DevExpress.XtraTreeList.Data
{
  // The type of the values of a column that is not read from a data field.
  public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
