// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  public delegate void CanOpenMenuEventHandler(BarCustomContainerItem item, ref bool canOpen);
}
