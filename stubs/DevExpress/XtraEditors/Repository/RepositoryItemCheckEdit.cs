// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    // A check box editor; its edit value maps to a check state through ValueChecked, ValueUnchecked and ValueGrayed.
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        internal static readonly EditorClassInfo CheckEditInfo = new EditorClassInfo("CheckEdit", typeof(CheckEdit), typeof(RepositoryItemCheckEdit), typeof(CheckEditViewInfo), new CheckEditPainter(), true);
        static readonly object checkedChanged = new object(), checkStateChanged = new object();
        string caption = "Check";
        bool autoWidth, allowGrayed;

        public RepositoryItemCheckEdit() { ValueChecked = true; ValueUnchecked = false; }

        protected override EditorClassInfo EditorClassInfo { get { return CheckEditInfo; } }
        public string Caption { get { return caption; } set { caption = value ?? string.Empty; OnPropertiesChanged(); } }
        // The editor's width follows its caption.
        public bool AutoWidth { get { return autoWidth; } set { autoWidth = value; OnPropertiesChanged(); } }
        public bool AllowGrayed { get { return allowGrayed; } set { allowGrayed = value; OnPropertiesChanged(); } }
        public object ValueChecked { get; set; }
        public object ValueUnchecked { get; set; }
        public object ValueGrayed { get; set; }

        public event EventHandler CheckedChanged { add { Events.AddHandler(checkedChanged, value); } remove { Events.RemoveHandler(checkedChanged, value); } }
        public event EventHandler CheckStateChanged { add { Events.AddHandler(checkStateChanged, value); } remove { Events.RemoveHandler(checkStateChanged, value); } }
        protected internal virtual void RaiseCheckedChanged(EventArgs e) { RaiseEvent(checkedChanged, e); }
        protected internal virtual void RaiseCheckStateChanged(EventArgs e) { RaiseEvent(checkStateChanged, e); }

        public CheckState GetStateByValue(object val) { return GetStateByValue(val, AllowGrayed); }

        protected virtual CheckState GetStateByValue(object val, bool allowGrayed)
        {
            if (Equals(val, ValueChecked)) return CheckState.Checked;
            if (Equals(val, ValueUnchecked)) return CheckState.Unchecked;
            if (val is bool) return (bool)val ? CheckState.Checked : CheckState.Unchecked;
            if (val is CheckState) return (CheckState)val;
            return allowGrayed ? CheckState.Indeterminate : CheckState.Unchecked;
        }

        public virtual object GetValueByState(CheckState state)
        {
            switch (state)
            {
                case CheckState.Checked: return ValueChecked;
                case CheckState.Unchecked: return ValueUnchecked;
                default: return ValueGrayed;
            }
        }

        public override string GetDisplayText(object editValue) { return GetStateByValue(editValue).ToString(); }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemCheckEdit source = item as RepositoryItemCheckEdit;
            if (source == null) return;
            caption = source.caption; autoWidth = source.autoWidth; allowGrayed = source.allowGrayed;
            ValueChecked = source.ValueChecked; ValueUnchecked = source.ValueUnchecked; ValueGrayed = source.ValueGrayed;
        }
    }
}
