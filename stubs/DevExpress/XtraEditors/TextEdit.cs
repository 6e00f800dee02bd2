// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A one-line text editor built on a borderless TextBox; typing sets EditValue to the text.
    public class TextEdit : BaseEdit
    {
        readonly TextBox maskBox;
        bool updatingText;
        string acceptedText = string.Empty;

        public TextEdit()
        {
            maskBox = CreateMaskBox();
            maskBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            maskBox.TextChanged += MaskBoxTextChanged;
            HookChild(maskBox);
            Controls.Add(maskBox);
            BackColor = SystemColors.Window;
            ForeColor = SystemColors.WindowText;
            UpdateReadOnly();
            Size = new Size(100, PreferredEditHeight);
        }

        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemTextEdit.TextEditInfo; } }
        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }
        protected virtual TextBox CreateMaskBox() { return new TextBox(); }
        protected internal TextBox MaskBox { get { return maskBox; } }

        public override string Text { get { return maskBox.Text; } set { maskBox.Text = value ?? string.Empty; } }
        public int SelectionStart { get { return maskBox.SelectionStart; } set { maskBox.SelectionStart = value; } }
        public int SelectionLength { get { return maskBox.SelectionLength; } set { maskBox.SelectionLength = value; } }
        public void SelectAll() { maskBox.SelectAll(); }
        public void Select(int start, int length) { maskBox.Select(start, length); }

        public override object EditValue
        {
            get { return base.EditValue; }
            set { base.EditValue = value; UpdateMaskBoxText(); }
        }

        // Whether the text box takes typing: not when read-only (ButtonEdit adds its text styles).
        protected virtual bool IsTextEditable { get { return !Properties.ReadOnly; } }
        protected void UpdateReadOnly() { maskBox.ReadOnly = !IsTextEditable; maskBox.BackColor = BackColor; }

        // Shows the display text of EditValue without feeding it back as typing.
        protected void UpdateMaskBoxText()
        {
            string text = Properties.GetDisplayText(base.EditValue);
            if (maskBox.Text == text) return;
            updatingText = true;
            try { maskBox.Text = text; } finally { updatingText = false; }
        }

        void MaskBoxTextChanged(object sender, EventArgs e)
        {
            if (!updatingText)
            {
                // Typing the mask does not take is undone.
                if (!Properties.Mask.Accepts(maskBox.Text))
                {
                    int caret = Math.Max(0, maskBox.SelectionStart - 1);
                    updatingText = true;
                    try { maskBox.Text = acceptedText; maskBox.SelectionStart = Math.Min(caret, maskBox.Text.Length); } finally { updatingText = false; }
                    return;
                }
                OnMaskBoxTextTyped(maskBox.Text);
            }
            acceptedText = maskBox.Text;
            OnTextChanged(EventArgs.Empty);
        }

        // The text box text changed other than from EditValue: by default it becomes the edit value.
        protected virtual void OnMaskBoxTextTyped(string text)
        {
            ConvertEditValueEventArgs e = new ConvertEditValueEventArgs(text);
            Properties.RaiseParseEditValue(e);
            base.EditValue = e.Value;
        }

        protected override void OnEditValueChangingCanceled() { UpdateMaskBoxText(); }

        protected override void OnPropertiesChanged()
        {
            UpdateReadOnly();
            if (Properties.AutoHeight && Height != PreferredEditHeight && !maskBox.Multiline) Height = PreferredEditHeight;
            base.OnPropertiesChanged();
        }

        protected virtual int PreferredEditHeight { get { return maskBox.PreferredHeight + 2 * BorderWidth + 2; } }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (maskBox != null && !maskBox.Multiline && Properties.AutoHeight) height = PreferredEditHeight;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        // The area the text box fills: inside the border, less what the buttons take.
        protected virtual Rectangle CalcTextRect()
        {
            Rectangle r = ContentRect;
            r.Inflate(-1, 0);
            return r;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Rectangle r = CalcTextRect();
            if (!maskBox.Multiline) { int h = maskBox.PreferredHeight; r = new Rectangle(r.X, r.Y + Math.Max(0, (r.Height - h) / 2), r.Width, Math.Min(h, r.Height)); }
            maskBox.Bounds = r;
        }

        protected override void OnBackColorChanged(EventArgs e) { base.OnBackColorChanged(e); if (maskBox != null) maskBox.BackColor = BackColor; }
        protected override void OnForeColorChanged(EventArgs e) { base.OnForeColorChanged(e); if (maskBox != null) maskBox.ForeColor = ForeColor; }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); if (maskBox != null) { maskBox.Font = Font; OnPropertiesChanged(); } }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); maskBox.Focus(); }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && e.KeyCode == Keys.Enter && Properties.ValidateOnEnterKey) DoValidate();
        }
    }
}
