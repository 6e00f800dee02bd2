// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A popup editor whose dropdown lists Properties.Items; choosing one makes it the edit value.
    public class ComboBoxEdit : PopupBaseEdit
    {
        int lastIndex = -1;
        bool completing;

        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemComboBox.ComboBoxInfo; } }
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }

        public event EventHandler SelectedIndexChanged { add { Properties.SelectedIndexChanged += value; } remove { Properties.SelectedIndexChanged -= value; } }
        public event EventHandler SelectedValueChanged { add { Properties.SelectedValueChanged += value; } remove { Properties.SelectedValueChanged -= value; } }

        public int SelectedIndex
        {
            get { return Properties.IndexOfValue(EditValue); }
            set { EditValue = value < 0 || value >= Properties.Items.Count ? null : Properties.ValueOfItem(Properties.Items[value]); }
        }

        // The item of the edit value, or the edit value itself when it is typed text not in the list.
        public object SelectedItem
        {
            get { int i = SelectedIndex; return i < 0 ? EditValue : Properties.Items[i]; }
            set { EditValue = Properties.ValueOfItem(value); }
        }

        // The text typed for auto-completion; the dropdown opens on the first item starting with it.
        public string AutoSearchText { get { return autoSearchText; } set { autoSearchText = value ?? string.Empty; } }
        string autoSearchText = string.Empty;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            int i = SelectedIndex;
            if (i != lastIndex) { lastIndex = i; Properties.RaiseSelectedIndexChanged(EventArgs.Empty); }
            Properties.RaiseSelectedValueChanged(EventArgs.Empty);
        }

        protected override PopupBaseForm CreatePopupForm() { return new PopupListBoxForm(this); }
        protected override void AcceptPopupValue(object value) { base.AcceptPopupValue(Properties.ValueOfItem(value)); }

        // Typed text is completed with the first item that starts with it; the added part stays selected.
        protected override void OnMaskBoxTextTyped(string text)
        {
            if (completing || !Properties.AutoComplete || !typedChar || text.Length == 0) { base.OnMaskBoxTextTyped(text); return; }
            typedChar = false;
            autoSearchText = text;
            StringComparison cmp = Properties.CaseSensitiveSearch ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            foreach (object item in Properties.Items)
            {
                string s = Properties.GetDisplayText(Properties.ValueOfItem(item));
                if (!s.StartsWith(text, cmp)) continue;
                completing = true;
                try { EditValue = Properties.ValueOfItem(item); UpdateMaskBoxText(); Select(text.Length, s.Length - text.Length); }
                finally { completing = false; }
                return;
            }
            base.OnMaskBoxTextTyped(text);
        }

        bool typedChar;
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            typedChar = !char.IsControl(e.KeyChar);
            base.OnKeyPress(e);
        }

        // Up and Down step through the items while the list is closed.
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || IsPopupOpen || e.Modifiers != Keys.None || Properties.ReadOnly || Properties.Items.Count == 0) return;
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                int i = SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
                SelectedIndex = Math.Max(0, Math.Min(Properties.Items.Count - 1, i));
                e.Handled = true;
            }
        }
    }
}
