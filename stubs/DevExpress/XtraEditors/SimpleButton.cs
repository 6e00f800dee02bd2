// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    // A push button whose colours, font and text alignment come from Appearance.
    public class SimpleButton : Button
    {
        BorderStyles buttonStyle;
        string toolTip = string.Empty;

        /// <summary>
        /// This stub is built on the WinForms Button, so Windows paints it; the DevExpress
        /// SimpleButton paints itself through its look-and-feel skins.
        /// </summary>
        public SimpleButton()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { ApplyAppearance(); };
            LookAndFeel = new UserLookAndFeel(this);
            LookAndFeel.StyleChanged += delegate { ApplyLookAndFeel(); };
        }

        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }

        // A flat paint style draws the button flat unless ButtonStyle says otherwise.
        void ApplyLookAndFeel()
        {
            LookAndFeelStyle style = LookAndFeel.ActiveLookAndFeel.Style;
            if (buttonStyle == BorderStyles.Default)
                FlatStyle = style == LookAndFeelStyle.Flat || style == LookAndFeelStyle.UltraFlat ? FlatStyle.Flat : FlatStyle.Standard;
        }

        public BorderStyles ButtonStyle
        {
            get { return buttonStyle; }
            set
            {
                buttonStyle = value;
                bool flat = value == BorderStyles.Flat || value == BorderStyles.HotFlat || value == BorderStyles.UltraFlat || value == BorderStyles.NoBorder;
                FlatStyle = flat ? FlatStyle.Flat : FlatStyle.Standard;
                FlatAppearance.BorderSize = value == BorderStyles.UltraFlat || value == BorderStyles.NoBorder ? 0 : 1;
            }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value ?? string.Empty; BaseEdit.SharedToolTip.SetToolTip(this, toolTip); }
        }

        void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseFont) Font = Appearance.Font;
            TextAlign = AppearanceAlignment.ToContentAlignment(Appearance.TextOptions, ContentAlignment.MiddleCenter);
        }
    }
}
