// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
namespace DevExpress.XtraEditors.Controls
{
    // Which click on a popup editor's text opens its popup.
    public enum ShowDropDown { Never, SingleClick, DoubleClick }
}
