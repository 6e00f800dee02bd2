// Stand-in for DevExpress XtraLayout (not available here), written from its callers.
namespace DevExpress.XtraLayout
{
  public enum LayoutType { Horizontal, Vertical }
}
