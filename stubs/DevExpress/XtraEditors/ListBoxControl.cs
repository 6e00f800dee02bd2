// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class ListBoxControl : BaseListBoxControl
    {
        public BorderStyles BorderStyle { get { return BorderStyleCore; } set { BorderStyleCore = value; } }
    }
}
