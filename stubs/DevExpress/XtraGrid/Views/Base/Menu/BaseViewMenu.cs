// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.Utils.Menu;

namespace DevExpress.XtraGrid.Views.Base.Menu
{
  // A popup menu that belongs to a view.
  public class BaseViewMenu : DXPopupMenu
  {
    public BaseViewMenu(BaseView view) { OwnerView = view; }

    public BaseView OwnerView { get; private set; }
  }
}
