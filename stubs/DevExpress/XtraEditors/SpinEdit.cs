// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A number editor: its button steps the value up (upper half) or down (lower half), as do
    // the Up and Down keys and the mouse wheel; the value stays in the Properties range.
    public class SpinEdit : ButtonEdit
    {
        public SpinEdit()
        {
            base.EditValue = 0m;
        }

        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemSpinEdit.SpinEditInfo; } }
        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }

        public event EventHandler ValueChanged;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }

        public decimal Value
        {
            get { return ToDecimal(EditValue); }
            set { EditValue = Properties.CheckValue(value); }
        }

        static decimal ToDecimal(object value)
        {
            if (value == null || value is DBNull) return 0m;
            if (value is string)
            {
                decimal d;
                return decimal.TryParse((string)value, NumberStyles.Number, CultureInfo.CurrentCulture, out d) ? d : 0m;
            }
            return Convert.ToDecimal(value, CultureInfo.CurrentCulture);
        }

        // Typed text becomes a number (text that is no number leaves the value as it was).
        protected override void OnMaskBoxTextTyped(string text)
        {
            ConvertEditValueEventArgs e = new ConvertEditValueEventArgs(text);
            Properties.RaiseParseEditValue(e);
            if (e.Handled) { base.EditValue = e.Value; return; }
            decimal d;
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out d))
                base.EditValue = d;
        }

        // Leaving the editor brings a typed value into the range.
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            decimal checkedValue = Properties.CheckValue(Value);
            if (checkedValue != Value || !(EditValue is decimal)) EditValue = checkedValue;
            else UpdateMaskBoxText();
            base.OnValidating(e);
        }

        void Spin(bool up)
        {
            if (Properties.ReadOnly) return;
            Value = Value + (up ? Properties.Increment : -Properties.Increment);
        }

        protected override void OnClickButton(EditorButton button)
        {
            Focus();
            Spin(PointToClient(Control.MousePosition).Y < Height / 2);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Modifiers == Keys.None && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
            {
                Spin(e.KeyCode == Keys.Up);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Focused && e.Delta != 0) Spin(e.Delta > 0);
        }
    }
}
