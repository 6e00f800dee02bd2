// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  // A sub menu.
  public class BarSubItem : BarCustomContainerItem
  {
    public BarSubItem()
    {
    }

    public BarSubItem(BarManager manager, string caption) : base(manager)
    {
      Caption = caption;
    }
  }
}
