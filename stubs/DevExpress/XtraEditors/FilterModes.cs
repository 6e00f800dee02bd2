// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
namespace DevExpress.XtraEditors
{
    // How SetFilter matches an item's text.
    public enum FilterModes { Contains, StartsWith }
}
