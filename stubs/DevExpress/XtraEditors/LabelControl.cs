// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    // A label whose look comes from Appearance; it can size itself to its text and draw a line
    // beside it (LineVisible, LineLocation, LineOrientation).
    public class LabelControl : Label
    {
        LabelAutoSizeMode autoSizeMode;
        bool lineVisible;
        LineLocation lineLocation;
        LabelLineOrientation lineOrientation;

        public LabelControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { ApplyAppearance(); };
            AutoSize = true;
            BackColor = Color.Transparent;
        }

        public AppearanceObject Appearance { get; private set; }

        string toolTip = string.Empty;
        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value ?? string.Empty; BaseEdit.SharedToolTip.SetToolTip(this, toolTip); }
        }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None && value != LabelAutoSizeMode.Vertical; UpdateVerticalSize(); }
        }

        public bool LineVisible { get { return lineVisible; } set { lineVisible = value; Invalidate(); } }
        public LineLocation LineLocation { get { return lineLocation; } set { lineLocation = value; Invalidate(); } }
        public LabelLineOrientation LineOrientation { get { return lineOrientation; } set { lineOrientation = value; Invalidate(); } }

        void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseFont) Font = Appearance.Font;
            TextAlign = AppearanceAlignment.ToContentAlignment(Appearance.TextOptions, ContentAlignment.TopLeft);
            UpdateVerticalSize();
        }

        // In Vertical mode the width stays and the height follows the wrapped text.
        void UpdateVerticalSize()
        {
            if (autoSizeMode != LabelAutoSizeMode.Vertical || Width <= 0) return;
            Size s = TextRenderer.MeasureText(Text, Font, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak);
            Height = s.Height + Padding.Vertical;
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); UpdateVerticalSize(); }
        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateVerticalSize(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!lineVisible) return;
            Size ts = TextRenderer.MeasureText(e.Graphics, Text, Font);
            Rectangle c = ClientRectangle;
            bool vertical = lineOrientation == LabelLineOrientation.Vertical;
            Pen pen = SystemPens.ControlDark;
            if (vertical)
            {
                int x = lineLocation == LineLocation.Left ? c.Left : lineLocation == LineLocation.Right ? c.Right - 1 : c.Left + c.Width / 2;
                e.Graphics.DrawLine(pen, x, c.Top, x, c.Bottom);
                return;
            }
            int y = lineLocation == LineLocation.Top ? c.Top : lineLocation == LineLocation.Bottom ? c.Bottom - 1 : c.Top + c.Height / 2;
            // Beside the text (Default, Right, Center) the line runs from the end of the text to the right edge.
            int x0 = lineLocation == LineLocation.Top || lineLocation == LineLocation.Bottom ? c.Left : Math.Min(c.Right, ts.Width + 4);
            e.Graphics.DrawLine(pen, x0, y, c.Right, y);
        }
    }
}
