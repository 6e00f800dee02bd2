// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Controls
{
    public class EditorButtonCollection : Collection<EditorButton>
    {
        public event EventHandler CollectionChanged;
        // Set once the buttons were changed, so that an editor does not add its default button.
        internal bool Modified { get; set; }
        public void AddRange(EditorButton[] buttons) { foreach (EditorButton b in buttons) Add(b); }

        // The editor's default button: an editor has it from the start, so reading the first button of
        // buttons never set up gives it; buttons set up afterwards take its place.
        internal Func<EditorButton> DefaultButton;
        bool holdsDefault;

        public new EditorButton this[int index]
        {
            get
            {
                if (index == 0 && Count == 0 && !Modified && DefaultButton != null)
                {
                    Add(DefaultButton());
                    holdsDefault = true;
                }
                return base[index];
            }
            set { base[index] = value; }
        }

        internal void Assign(EditorButtonCollection source)
        {
            Clear();
            foreach (EditorButton b in source) { EditorButton c = new EditorButton(b.Kind); c.Assign(b); Add(c); }
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            if (holdsDefault)
            {
                holdsDefault = false;
                Clear();
                index = 0;
            }
            base.InsertItem(index, item); Attach(item); OnChanged();
        }
        protected override void SetItem(int index, EditorButton item) { Detach(this[index]); base.SetItem(index, item); Attach(item); OnChanged(); }
        protected override void RemoveItem(int index) { Detach(this[index]); base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { foreach (EditorButton b in this) Detach(b); base.ClearItems(); OnChanged(); }

        void Attach(EditorButton b) { b.Collection = this; b.Changed += ButtonChanged; }
        void Detach(EditorButton b) { b.Collection = null; b.Changed -= ButtonChanged; }
        void ButtonChanged(object sender, EventArgs e) { OnChanged(); }
        void OnChanged() { Modified = true; CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }
}
