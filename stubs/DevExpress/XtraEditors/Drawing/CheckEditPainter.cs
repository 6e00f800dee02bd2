// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    public class CheckEditPainter : BaseEditPainter
    {
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            DrawCheck(info);
            CheckEditViewInfo vi = (CheckEditViewInfo)info.ViewInfo;
            if (!vi.ShowCaption) return;
            Color fore = vi.Enabled ? (vi.PaintAppearance.ForeColor.IsEmpty ? SystemColors.ControlText : vi.PaintAppearance.ForeColor) : SystemColors.GrayText;
            TextRenderer.DrawText(info.Graphics, ((RepositoryItemCheckEdit)vi.Item).Caption, vi.PaintFont, vi.CaptionBounds, fore,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        // Draws the box from CheckInfo: its bounds, check state and enabled state.
        protected virtual void DrawCheck(ControlGraphicsInfoArgs info)
        {
            CheckObjectInfoArgs ci = ((CheckEditViewInfo)info.ViewInfo).CheckInfo;
            ButtonState bs = ButtonState.Normal;
            if (ci.CheckState == CheckState.Checked) bs |= ButtonState.Checked;
            if ((ci.State & ObjectState.Disabled) != 0) bs |= ButtonState.Inactive;
            if ((ci.State & ObjectState.Pressed) != 0) bs |= ButtonState.Pushed;
            // This stub always draws the system check box. DevExpress paints it with the current
            // skin.
            if (ci.CheckState == CheckState.Indeterminate)
                ControlPaint.DrawMixedCheckBox(info.Graphics, ci.Bounds, bs | ButtonState.Checked);
            else
                ControlPaint.DrawCheckBox(info.Graphics, ci.Bounds, bs | ButtonState.Flat);
        }
    }
}
