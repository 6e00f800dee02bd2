// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.ViewInfo
{
    // Lays out the items of a list box and holds the painter that draws them.
    public class BaseListBoxViewInfo : BaseStyleControlViewInfo
    {
        BaseListBoxItemPainter itemPainter;

        public BaseListBoxViewInfo(BaseListBoxControl owner) : base(owner) { }

        public new BaseListBoxControl OwnerControl { get { return (BaseListBoxControl)base.OwnerControl; } }
        public BaseListBoxItemPainter ItemPainter { get { return itemPainter ?? (itemPainter = CreateItemPainter()); } }
        protected virtual BaseListBoxItemPainter CreateItemPainter() { return new ListBoxItemPainter(); }

        // Width an item's image takes before its text (0 without images).
        protected internal virtual int ImageWidth { get { return 0; } }

        // Where the item at a (shown) index is, with its text area and state.
        public ItemInfo GetItemByIndex(int index)
        {
            BaseListBoxControl c = OwnerControl;
            Rectangle bounds = c.GetItemRectangle(index);
            ItemInfo info = new ItemInfo();
            info.Index = index;
            info.Item = index >= 0 && index < c.ItemCount ? c.GetItem(index) : null;
            info.Bounds = bounds;
            info.TextRect = new Rectangle(bounds.X + ImageWidth + 2, bounds.Y, bounds.Width - ImageWidth - 2, bounds.Height);
            DrawItemState state = DrawItemState.None;
            if (c.SelectedIndices.Contains(index)) state |= DrawItemState.Selected;
            if (c.FocusedIndex == index && c.Focused) state |= DrawItemState.Focus;
            if (!c.Enabled) state |= DrawItemState.Disabled;
            info.State = state;
            return info;
        }

        public class ItemInfo
        {
            public int Index { get; internal set; }
            public object Item { get; internal set; }
            public Rectangle Bounds { get; internal set; }
            public Rectangle TextRect { get; internal set; }
            public DrawItemState State { get; internal set; }
        }
    }
}
