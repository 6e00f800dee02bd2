// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing
{
    // Draws a check box glyph centred in the bounds.
    public class CheckObjectPainter : ObjectPainter
    {
        const int GlyphSize = 13;

        static Rectangle GetGlyphBounds(Rectangle bounds)
        {
            return new Rectangle(bounds.X + (bounds.Width - GlyphSize) / 2, bounds.Y + (bounds.Height - GlyphSize) / 2, GlyphSize, GlyphSize);
        }

        public override void DrawObject(ObjectInfoArgs e)
        {
            CheckObjectInfoArgs args = (CheckObjectInfoArgs)e;
            ButtonState state = ButtonState.Normal;
            if (args.CheckState != CheckState.Unchecked)
                state |= ButtonState.Checked;
            if ((args.State & ObjectState.Disabled) != 0)
                state |= ButtonState.Inactive;
            if ((args.State & ObjectState.Pressed) != 0)
                state |= ButtonState.Pushed;
            Rectangle glyph = GetGlyphBounds(args.Bounds);
            if (args.CheckState == CheckState.Indeterminate)
                ControlPaint.DrawMixedCheckBox(e.Graphics, glyph, state);
            else
                ControlPaint.DrawCheckBox(e.Graphics, glyph, state | ButtonState.Flat);
            if ((args.State & ObjectState.Hot) != 0 && (args.State & ObjectState.Disabled) == 0)
                e.Graphics.DrawRectangle(e.Cache.GetPen(SystemColors.HotTrack), glyph.X, glyph.Y, glyph.Width - 1, glyph.Height - 1);
        }
    }
}
