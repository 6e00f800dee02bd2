// Stand-in for DevExpress XtraTab (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    // A tab control of XtraTabPage pages; a page's Tooltip shows over its tab.
    public class XtraTabControl : TabControl
    {
        public XtraTabControl()
        {
            ShowToolTips = true;
        }

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { SelectedTab = value; }
        }

        public int SelectedTabPageIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }
    }
}
