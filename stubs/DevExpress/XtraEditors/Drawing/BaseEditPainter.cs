// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    // Draws an editor's view info: by default its display text.
    public class BaseEditPainter
    {
        public virtual void Draw(ControlGraphicsInfoArgs info)
        {
            info.ViewInfo.BeginPaint();
            DrawContent(info);
        }

        protected virtual void DrawContent(ControlGraphicsInfoArgs info)
        {
            BaseEditViewInfo vi = info.ViewInfo;
            Color fore = vi.Enabled ? (vi.PaintAppearance.ForeColor.IsEmpty ? SystemColors.WindowText : vi.PaintAppearance.ForeColor) : SystemColors.GrayText;
            TextRenderer.DrawText(info.Graphics, vi.DisplayText, vi.PaintFont, vi.Bounds, fore,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
