// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    // A self-drawn control with an Appearance, a border style and a view info that lays it out.
    public class BaseStyleControl : Control
    {
        BaseStyleControlViewInfo viewInfo;
        BorderStyles borderStyle;

        public BaseStyleControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { OnAppearanceChanged(); };
            LookAndFeel = new UserLookAndFeel(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        public BaseStyleControlViewInfo ViewInfo { get { return viewInfo ?? (viewInfo = CreateViewInfo()); } }

        protected virtual BaseStyleControlViewInfo CreateViewInfo() { return new BaseStyleControlViewInfo(this); }
        protected virtual void OnAppearanceChanged() { Invalidate(); }

        // The border kind; ListBoxControl shows it as BorderStyle.
        protected BorderStyles BorderStyleCore { get { return borderStyle; } set { borderStyle = value; PerformLayout(); OnResize(System.EventArgs.Empty); Invalidate(); } }
        protected int BorderWidth { get { return borderStyle == BorderStyles.NoBorder ? 0 : 1; } }

        protected void DrawBorder(Graphics g)
        {
            if (BorderWidth > 0) ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
