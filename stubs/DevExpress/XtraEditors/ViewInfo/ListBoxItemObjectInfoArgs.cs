// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraEditors.ViewInfo
{
    // What the item painter draws for one list item.
    public class ListBoxItemObjectInfoArgs : ObjectInfoArgs
    {
        public ListBoxItemObjectInfoArgs(BaseListBoxViewInfo viewInfo, BaseListBoxViewInfo.ItemInfo itemInfo, GraphicsCache cache, AppearanceObject appearance)
        {
            ViewInfo = viewInfo; Cache = cache; Appearance = appearance;
            Bounds = itemInfo.Bounds; TextRect = itemInfo.TextRect; ItemState = itemInfo.State;
            Index = itemInfo.Index; Item = itemInfo.Item;
        }

        public BaseListBoxViewInfo ViewInfo { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public Rectangle TextRect { get; set; }
        public DrawItemState ItemState { get; set; }
        public int Index { get; private set; }
        public object Item { get; private set; }
    }
}
