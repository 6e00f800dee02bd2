// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  public enum BarDockStyle { None, Left, Top, Right, Bottom }
}
