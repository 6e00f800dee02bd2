// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    // Draws a list item: its background bar, its image (image list boxes) and its text.
    public class ListBoxItemPainter : BaseListBoxItemPainter
    {
        public override void DrawObject(ListBoxItemObjectInfoArgs e)
        {
            DrawItemBar(e);
            DrawItemImage(e);
            DrawItemText(e);
        }

        static bool IsSelected(ListBoxItemObjectInfoArgs e) { return (e.ItemState & DrawItemState.Selected) != 0; }

        protected virtual void DrawItemBar(ListBoxItemObjectInfoArgs e)
        {
            if (IsSelected(e)) e.Graphics.FillRectangle(e.ViewInfo.OwnerControl.Focused ? SystemBrushes.Highlight : SystemBrushes.ControlLight, e.Bounds);
            if ((e.ItemState & DrawItemState.Focus) != 0) ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
        }

        protected virtual void DrawItemImage(ListBoxItemObjectInfoArgs e)
        {
            BaseImageListBoxControl c = e.ViewInfo.OwnerControl as BaseImageListBoxControl;
            ImageList images = c == null ? null : c.ImageList as ImageList;
            int i = c == null ? -1 : c.GetItemImageIndex(e.Item);
            if (images == null || i < 0 || i >= images.Images.Count) return;
            images.Draw(e.Graphics, e.Bounds.X + 1, e.Bounds.Y + (e.Bounds.Height - images.ImageSize.Height) / 2, i);
        }

        protected virtual void DrawItemText(ListBoxItemObjectInfoArgs e)
        {
            BaseListBoxControl c = e.ViewInfo.OwnerControl;
            Color fore = !c.Enabled ? SystemColors.GrayText : IsSelected(e) && c.Focused ? SystemColors.HighlightText
                : e.Appearance.Options.UseForeColor ? e.Appearance.ForeColor : SystemColors.WindowText;
            TextRenderer.DrawText(e.Graphics, c.GetItemText(e.Index), c.Font, e.TextRect, fore,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
        }
    }
}
