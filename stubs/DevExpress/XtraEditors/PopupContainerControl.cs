// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
namespace DevExpress.XtraEditors
{
    // The panel a PopupContainerEdit shows as its dropdown.
    public class PopupContainerControl : PanelControl
    {
        public PopupContainerControl() { Visible = false; }
        // The editor whose popup currently shows this panel.
        public PopupContainerEdit OwnerEdit { get; internal set; }
    }
}
