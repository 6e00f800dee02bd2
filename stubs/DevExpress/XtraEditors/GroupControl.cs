// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    // A bordered panel with its Text as a caption bar above the children (unless ShowCaption is off).
    public class GroupControl : PanelControl
    {
        bool showCaption = true, useDisabledStatePainter = true;

        public GroupControl()
        {
            LookAndFeel = new DevExpress.LookAndFeel.UserLookAndFeel(this);
        }

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; private set; }
        // Whether a disabled group is drawn disabled (a grey caption).
        public bool UseDisabledStatePainter { get { return useDisabledStatePainter; } set { useDisabledStatePainter = value; Invalidate(); } }

        public bool ShowCaption { get { return showCaption; } set { showCaption = value; PerformLayout(); Invalidate(); } }
        int CaptionHeight { get { return showCaption ? Font.Height + 6 : 0; } }

        public override Rectangle DisplayRectangle
        {
            get { Rectangle r = base.DisplayRectangle; r.Y += CaptionHeight; r.Height -= CaptionHeight; return r; }
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); PerformLayout(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!showCaption) return;
            Rectangle r = new Rectangle(BorderWidth, BorderWidth, Width - 2 * BorderWidth, CaptionHeight);
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, r);
            e.Graphics.DrawLine(SystemPens.ControlDark, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
            r.Inflate(-4, 0);
            TextRenderer.DrawText(e.Graphics, Text, Font, r, Enabled || !useDisabledStatePainter ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }
    }
}
