// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Columns
{
  public enum FixedStyle { None, Left, Right }
}
