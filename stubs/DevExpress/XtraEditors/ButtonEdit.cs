// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A text editor with the buttons of Properties.Buttons at its right; a click raises ButtonClick.
    public class ButtonEdit : TextEdit
    {
        readonly List<Button> buttonControls = new List<Button>();

        public ButtonEdit()
        {
            Properties.Buttons.CollectionChanged += delegate { CreateButtons(); };
            MaskBox.MouseDown += MaskBoxMouseDown;
        }

        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemButtonEdit.ButtonEditInfo; } }
        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
        public event ButtonPressedEventHandler ButtonClick { add { Properties.ButtonClick += value; } remove { Properties.ButtonClick -= value; } }

        // A key that is a visible, enabled button's Shortcut clicks that button.
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
                foreach (EditorButton eb in Properties.Buttons)
                    if (eb.Visible && eb.Enabled && eb.Shortcut != null && eb.Shortcut.IsExist && eb.Shortcut.Key == e.KeyData)
                    {
                        PerformClick(eb);
                        e.Handled = true;
                        break;
                    }
            base.OnKeyDown(e);
        }

        protected override bool IsTextEditable { get { return base.IsTextEditable && Properties.TextEditStyle == TextEditStyles.Standard; } }

        protected override void OnHandleCreated(EventArgs e)
        {
            Properties.EnsureDefaultButton();
            CreateButtons();
            base.OnHandleCreated(e);
        }

        // Rebuilds one flat button per visible EditorButton.
        void CreateButtons()
        {
            foreach (Button b in buttonControls) { Controls.Remove(b); b.Dispose(); }
            buttonControls.Clear();
            foreach (EditorButton eb in Properties.Buttons)
            {
                if (!eb.Visible) continue;
                // Each button here is a child Button control. DevExpress paints editor buttons
                // itself, so they never appear in Controls.
                Button b = new Button();
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderSize = Properties.ButtonsStyle == BorderStyles.UltraFlat || Properties.ButtonsStyle == BorderStyles.NoBorder ? 0 : 1;
                b.TabStop = false;
                b.Tag = eb;
                b.Enabled = eb.Enabled && Enabled;
                b.Image = eb.Image;
                b.Text = eb.Image != null ? string.Empty : eb.GlyphText;
                b.Font = new Font(Font.FontFamily, Math.Max(6f, Font.Size - 2));
                b.Padding = Padding.Empty;
                b.BackColor = eb.Appearance.BackColor.IsEmpty ? SystemColors.Control : eb.Appearance.BackColor;
                b.Width = eb.Width;
                b.Click += delegate { if (Properties.ReadOnly && !(this is PopupBaseEdit)) return; OnClickButton(eb); };
                if (eb.ToolTip.Length > 0) SharedToolTip.SetToolTip(b, eb.ToolTip);
                buttonControls.Add(b);
                Controls.Add(b);
            }
            PerformLayout();
        }

        protected override Rectangle CalcTextRect()
        {
            Rectangle r = base.CalcTextRect();
            foreach (Button b in buttonControls) r.Width -= b.Width;
            return r;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Rectangle c = ContentRect;
            int x = c.Right;
            // Every visible button is laid out from the right edge, and EditorButton.IsLeft is
            // ignored. DevExpress puts a button with IsLeft set at the left edge.
            for (int i = buttonControls.Count - 1; i >= 0; i--)
            {
                Button b = buttonControls[i];
                x -= b.Width;
                b.Bounds = new Rectangle(x, c.Y, b.Width, c.Height);
            }
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); CreateButtons(); }

        protected virtual void OnClickButton(EditorButton button)
        {
            Focus();
            Properties.RaiseButtonClick(new ButtonPressedEventArgs(button));
        }

        public void PerformClick(EditorButton button)
        {
            if (button != null && button.Enabled) OnClickButton(button);
        }

        // Presses the button under a point of the editor; a point on no button presses the first enabled one.
        public void DoButtonClickAtPoint(Point pt)
        {
            foreach (Button b in buttonControls)
                if (b.Bounds.Contains(pt)) { PerformClick((EditorButton)b.Tag); return; }
            Properties.EnsureDefaultButton();
            foreach (EditorButton eb in Properties.Buttons)
                if (eb.Visible && eb.Enabled) { PerformClick(eb); return; }
        }

        // A click on text that cannot be typed in (PopupBaseEdit opens its popup).
        protected virtual void OnTextAreaClick() { }
        void MaskBoxMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Properties.TextEditStyle != TextEditStyles.Standard) OnTextAreaClick();
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            foreach (Button b in buttonControls) b.FlatAppearance.BorderSize = Properties.ButtonsStyle == BorderStyles.UltraFlat || Properties.ButtonsStyle == BorderStyles.NoBorder ? 0 : 1;
        }
    }
}
