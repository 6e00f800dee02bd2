// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  public class BarButtonItemLink : BarItemLink
  {
    internal BarButtonItemLink(BarButtonItem item) : base(item)
    {
    }

    public new BarButtonItem Item => (BarButtonItem)base.Item;
  }
}
