// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    // Something that shows DX popup menus in its own style.
    public interface IDXMenuManager
    {
        void ShowPopupMenu(DXPopupMenu menu, Control control, Point position);
    }
}
